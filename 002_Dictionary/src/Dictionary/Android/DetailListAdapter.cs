using Android.Views;
using Android.Widget;
using Dictionary.Core;

namespace Dictionary.Android
{
	/// <summary>
	/// The translations of one term, each with its grammar and, where text to speech has the translation's
	/// language, a speaker that reads it aloud.
	/// </summary>
	public class DetailListAdapter : BaseAdapter<TranslationInfo>
	{
		/// <summary>
		/// The app's own language: Native searches start from it, Opposite searches translate into it.
		/// </summary>
		const string NativeLanguage = "cs";

		MainContainer container;
		TermTranslation termTranslation;

		public DetailListAdapter(MainContainer container, TermTranslation termTranslation)
		{
			this.container = container;
			this.termTranslation = termTranslation;
		}

		public override TranslationInfo this [int position] {
			get { return termTranslation.TranslationInfos [position]; }
		}

		public override int Count {
			get { return termTranslation.TranslationInfos.Count; }
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var info = this [position];
			var caption = info.GetCaption (termTranslation.Direction);
			var language = termTranslation.Direction == TranslationDirectionEnum.Native ? termTranslation.DictionaryId : NativeLanguage;

			var layout = new LinearLayout (container.Context) { Orientation = Orientation.Vertical };
			var term = new TextView (container.Context) { Text = caption };
			term.SetTextAppearance (container.Context, Resource.Style.CardHeaderTextAppearance);
			layout.AddView (term);
			var grammar = new TextView (container.Context) { Text = info.GrammarText.Trim () };
			grammar.SetTextAppearance (container.Context, Resource.Style.CardGrammarTextAppearance);
			layout.AddView (grammar);
			if (Dictionary.Core.TextToSpeech.IsAvailable (language)) {
				var speaker = new ImageButton (container.Context);
				speaker.SetImageResource (Resource.Drawable.speaker);
				speaker.Click += delegate {
					Dictionary.Core.TextToSpeech.Speak (caption, language);
				};
				layout.AddView (speaker);
			}
			return layout;
		}
	}
}
