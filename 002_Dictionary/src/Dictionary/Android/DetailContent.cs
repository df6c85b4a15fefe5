/*
 * Shows one term translation with two tabs: a translation list built through DetailListAdapter,
 * and a related list loaded asynchronously from the dictionary database. relatedActive records
 * which tab is on screen. result caches the loaded alternatives, so reopening the related tab
 * reuses them. alternativesSearchRunning blocks a second load while one is pending. The load
 * callback discards its data if the translation tab is showing again. Tapping a related item
 * pushes another DetailContent for that item.
 */
using System;
using Android.Widget;
using Android.Views;
using Android.OS;
using Dictionary.Core;

namespace Dictionary.Android
{
	public class DetailContent : ContentBase
	{
		Dictionary.Core.TermTranslation termTranslation;
		Dictionary.Core.DictionaryDatabase dictionaryDatabase;
		DetailListAdapter detailAdapter;
		SearchResultListAdapter relatedAdapter;
		LinearLayout containerLayout;
		DictionaryInfo dictionaryInfo;
		ListView relatedList;
		/// <summary>
		/// Null means the alternatives are not loaded yet. An empty list means they loaded with no
		/// entries, and a non-empty list means relatedList has been built from it.
		/// </summary>
		System.Collections.Generic.List<Dictionary.Core.TermTranslation> result;
		/// <summary>
		/// Created by DrawLoadingUI as the loading label and reused by DrawNoAlternatives for the
		/// empty-result message.
		/// </summary>
		TextView text;
		bool relatedActive;
		/// <summary>
		/// Set while LoadAlternativesAsync is pending and cleared first thing in its callback.
		/// </summary>
		bool alternativesSearchRunning;

		public DetailContent(MainContainer mainContainer, Dictionary.Core.TermTranslation termTranslation, Dictionary.Core.DictionaryDatabase dictionaryDatabase, DictionaryInfo dictionaryInfo) :
			base(mainContainer)
		{	
			this.termTranslation = termTranslation;
			this.dictionaryDatabase = dictionaryDatabase;
			this.dictionaryInfo = dictionaryInfo;
			containerLayout = new LinearLayout (mainContainer.Context);
			containerLayout.Orientation = Orientation.Vertical;
			Content = containerLayout;
			CreateTextHeader (termTranslation.SourceTerm.Term);
			CreateTranslationContent ();
			CreateFooter ();
			Dictionary.Core.Analytics.Instance.LogAnalyticEvent (
				string.Format("Page opened: {0}", "Detail"),
				new System.Collections.Generic.KeyValuePair<string, string>("dictionaryID", dictionaryInfo.Id),
				new System.Collections.Generic.KeyValuePair<string, string>("word", termTranslation.SourceTerm.Term));
		}

		void CreateTranslationContent()
		{	
			// Clears whichever tab view was showing, including a loading or related view.
			containerLayout.RemoveAllViews ();

			relatedActive = false;

			var translationList = new ListView (container.Context) { 
				LayoutParameters = new LinearLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent),
				CacheColorHint = global::Android.Graphics.Color.Transparent,
				OverscrollFooter = null,
				OverscrollHeader = null,
				Adapter = detailAdapter = new DetailListAdapter(container, termTranslation),
				Divider = new global::Android.Graphics.Drawables.ColorDrawable(global::Android.Graphics.Color.Transparent),
				DividerHeight = 10
			};
			translationList.SetSelector (global::Android.Resource.Color.Transparent);

			containerLayout.AddView (translationList);
		}

		void CreateRelatedContent ()
		{
			Analytics.Instance.LogAnalyticEvent ("Related opened");

			relatedActive = true;

			containerLayout.RemoveAllViews ();

			// There are three cases: loaded and empty, loaded with items (the relatedList from
			// DrawAlternatives is reused), or not loaded.
			if (result != null && result.Count == 0){
				DrawNoAlternatives ();
			} else if (result != null && result.Count > 0) {
				containerLayout.RemoveAllViews ();
				containerLayout.AddView (relatedList);
			} else {
				DrawLoadingUI ();

				// Load data
				if (!alternativesSearchRunning) {
					alternativesSearchRunning = true;

					dictionaryDatabase.LoadAlternativesAsync (termTranslation, (object sender, global::System.ComponentModel.RunWorkerCompletedEventArgs args) => {
						alternativesSearchRunning = false;

						// If alternatives view is not presented - do not continue to remove loading view (it was removed when tab changed)
						if (!relatedActive || result != null){
							return;
						}
							
						result = args.Result as System.Collections.Generic.List<Dictionary.Core.TermTranslation>;

						if (result.Count > 0) {
							DrawAlternatives ();
						} else {
							DrawNoAlternatives ();
						}
					});
				}
			}		
		}

		private void DrawAlternatives ()
		{
			relatedList = new ListView (container.Context) { 
				LayoutParameters = new LinearLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent),
				CacheColorHint = global::Android.Graphics.Color.Transparent,
				OverscrollFooter = null,
				OverscrollHeader = null,
				Adapter = relatedAdapter = new SearchResultListAdapter(container, dictionaryDatabase, dictionaryInfo),
				Divider = new global::Android.Graphics.Drawables.ColorDrawable(global::Android.Graphics.Color.Transparent),
				DividerHeight = 10
			};
			relatedList.SetSelector (global::Android.Resource.Color.Transparent);
			// The cached results are copied into the new adapter so item clicks can read them back
			// by position.
			result.ForEach(i => {
				relatedAdapter.Add(i);
			});
			relatedList.ItemClick += (object s, AdapterView.ItemClickEventArgs a) => {
				// Each tap pushes a new DetailContent that shares this database and dictionary.
				// Because CanGoBack is true, it stacks above this page.
				new DetailContent(container, relatedAdapter.GetItem(a.Position), dictionaryDatabase, dictionaryInfo).Present();
			};
			containerLayout.RemoveAllViews ();
			containerLayout.AddView (relatedList);
		}

		void DrawNoAlternatives ()
		{
			// Reached only after a load has completed, and a load always follows DrawLoadingUI, so
			// text already holds that label.
			text.Text = LocalizationManager.Instance.GetText ("DrawNoAlaternatives");
			containerLayout.RemoveAllViews();
			containerLayout.AddView(text);
		}

		void DrawLoadingUI ()
		{
			containerLayout.RemoveAllViews ();

			text = new TextView (container.Context){
				LayoutParameters = new LinearLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent),
				Text = LocalizationManager.Instance.GetText ("DrawLoadingUI"),
			};
			text.SetTextAppearance (container.Context, global::Android.Resource.Style.TextAppearanceMedium);
			text.Gravity = GravityFlags.Center;
			text.SetPadding (0, 20, 0, 20);
			containerLayout.AddView(text);

			var progress = new ProgressBar (container.Context, null, global::Android.Resource.Attribute.ProgressBarStyleInverse) {
				Indeterminate = true
			};
			containerLayout.AddView(progress);
		}

		void CreateFooter()
		{		
			var tabBar = new LinearLayout (container.Context) { 
				Orientation = Orientation.Horizontal,
				LayoutParameters = new LinearLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent),
			};
			tabBar.SetGravity (GravityFlags.Center);
			Footer = tabBar;

			// The left padding is one eighth of the screen width; on a 1080-pixel screen that is
			// 135 pixels.
			int leftSpace = global::Android.Content.Res.Resources.System.DisplayMetrics.WidthPixels / 8;

			// Tag 0 is the translation tab and tag 1 the related tab; TabBarButtonClicked switches
			// on these values.
			var detailButton = CreateTabBarButton ((container.Context.Resources.GetText (Resource.String.WordAndExample)), 0, Resource.Drawable.detailBtn, leftSpace);

			tabBar.AddView (detailButton);

			var relatedButton = CreateTabBarButton ((container.Context.Resources.GetText (Resource.String.Related)), 1, Resource.Drawable.relatedBtn, leftSpace);

			tabBar.AddView (relatedButton);

			// Starts with the translation tab selected, matching the CreateTranslationContent call
			// in the constructor.
			SetTabBarButtonSelected (0);
		}

		protected override void TabBarButtonClicked (int tag)
		{
			// Rebuilds a tab only when it differs from the one showing, so the cached views and
			// result are not redrawn needlessly.
			if (tag == 0 && relatedActive) {
				CreateTranslationContent ();
			} else if (tag == 1 && !relatedActive) {
				CreateRelatedContent ();
			}
		}

		public override void Present()
		{
			base.Present ();
		}

		public override void Dismiss()
		{
			base.Dismiss ();
		}

		/// <summary>
		/// True makes this page stack on the navigation list and slide in from the right.
		/// </summary>
		public override bool CanGoBack {
			get {
				return true;
			}
		}
	}
}
