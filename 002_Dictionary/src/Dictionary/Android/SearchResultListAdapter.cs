/*
 * Keeps the current search results in a list that SearchContent fills through Clear and Add. Each
 * change calls NotifyDataSetChanged so that the ListView redraws. Each row is a vertical layout
 * with the source term styled as a card header, placed above its TranslationsText styled as card
 * content.
 */
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using Dictionary.Core;

namespace Dictionary.Android
{
	/// <summary>
	/// Rows of found terms: each term with its numbered translations.
	/// </summary>
	public class SearchResultListAdapter : BaseAdapter<TermTranslation>
	{
		MainContainer container;
		List<TermTranslation> items = new List<TermTranslation> ();

		public SearchResultListAdapter(MainContainer container, DictionaryDatabase dictionaryDatabase, DictionaryInfo dictionaryInfo)
		{
			this.container = container;
		}

		public void Add(TermTranslation item)
		{
			items.Add (item);
			NotifyDataSetChanged ();
		}

		public void Clear()
		{
			items.Clear ();
			NotifyDataSetChanged ();
		}

		/// <summary>
		/// Hides the base GetItem to return the typed TermTranslation, which SearchContent's click
		/// handler passes to DetailContent.
		/// </summary>
		public new TermTranslation GetItem(int position)
		{
			return items [position];
		}

		public override TermTranslation this [int position] {
			get { return items [position]; }
		}

		public override int Count {
			get { return items.Count; }
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			// Builds new views on every call and ignores convertView.
			var layout = new LinearLayout (container.Context) { Orientation = Orientation.Vertical };
			var term = new TextView (container.Context) { Text = items [position].SourceTerm.Term };
			term.SetTextAppearance (container.Context, Resource.Style.CardHeaderTextAppearance);
			layout.AddView (term);
			var translations = new TextView (container.Context) { Text = items [position].TranslationsText };
			translations.SetTextAppearance (container.Context, Resource.Style.CardContentTextAppearance);
			layout.AddView (translations);
			return layout;
		}
	}
}
