/*
 * Hosts the visible page and a navigation stack of pages. PresentContent dismisses and pauses the
 * current page and updates the stack. It then runs three 300 ms transitions at once. The header
 * area slides up and returns with the new header. The old content fades out, and the new content
 * slides in from the right or fades in. The footer slides down and back up with the new footer.
 * CurrentContent changes at once, while views are swapped only when each animation ends.
 * NavigateBack pops the top page and re-presents the one now on top. Purchase, Resume and Pause
 * calls are passed on to the activity or the current page.
 */
using System.Collections.Generic;
using Android.Widget;
using Android.Content;
using Dictionary.Core;
using Android.Views.Animations;
using Android.Views;
using System.Linq;

namespace Dictionary.Android
{
	public class MainContainer
	{
		/// <summary>
		/// The last element is the top. Pages whose CanGoBack is false replace the top entry
		/// instead of stacking on it.
		/// </summary>
		List<ContentBase> NavigationStack = new List<ContentBase>();

		public MainContainer (MainActivity mainActivity, LinearLayout menuViewContainer, 
			FrameLayout contentViewContainer, FrameLayout headerViewContainer, FrameLayout footerViewContainer)
		{
			Context = mainActivity;
			MenuViewContainer = menuViewContainer;
			ContentViewContainer = contentViewContainer;
			HeaderViewContainer = headerViewContainer;
			FooterViewContainer = footerViewContainer;
		}

		public LinearLayout MenuViewContainer {
			get;
			private set;
		}

		public FrameLayout ContentViewContainer {
			get;
			private set;
		}

		public FrameLayout HeaderViewContainer {
			get;
			private set;
		}

		public FrameLayout FooterViewContainer {
			get;
			private set;
		}

		public ContentBase CurrentContent {
			get;
			private set;
		}

		public MainActivity Context {
			get;
			set;
		}

		public bool IsPurchased(string item)
		{
			return Context.IsPurchased (item);
		}

		public void PurchaseItem(string item)
		{
			Context.PurchaseItem (item);
		}

		public void PresentContent(ContentBase contentBase)
		{
			if (CurrentContent != null) {
				CurrentContent.Dismiss ();
			}

			// Remove current controller from navigation stack (back action without saved state)
			if (!contentBase.CanGoBack && NavigationStack.Count > 0) {
				NavigationStack.RemoveAt (NavigationStack.Count - 1);
			}

			// Configure anim time
			long animLength = 300;

			// Add content to navigation stack
			if (NavigationStack.Count == 0 || NavigationStack.Last () != contentBase) {
				NavigationStack.Add (contentBase);
			}

			// Move back current header
			TranslateAnimation posAnimToBack = new TranslateAnimation(0f, 
                                                                    0f, 0, 
                                                                    -(HeaderViewContainer.Parent.Parent as View).Height);
			posAnimToBack.Duration = animLength;
			posAnimToBack.AnimationEnd += (object sender, Animation.AnimationEndEventArgs e) => {
				// The old header is removed only at animation end, so it stays visible while
				// sliding out.
				HeaderViewContainer.RemoveAllViews ();

				// Move in new header
				if (contentBase.Header != null) {
					HeaderViewContainer.AddView (contentBase.Header);
					contentBase.Header.LayoutParameters = new FrameLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

					TranslateAnimation posAnimFromTop = new TranslateAnimation(0f, 
                                                                                0f, 
                                                                                -(HeaderViewContainer.Parent.Parent as View).Height,
                                                                                0f);
					posAnimFromTop.Duration = animLength;
					(HeaderViewContainer.Parent.Parent as View).StartAnimation (posAnimFromTop);
				}
			};
			(HeaderViewContainer.Parent.Parent as View).StartAnimation (posAnimToBack);

			// Show content
			AlphaAnimation alphaAnim = new AlphaAnimation(1.0f, 0.0f);
			alphaAnim.Duration = animLength;

			// Captured now because CurrentContent is reassigned at the end of this method, before
			// the fade-out handler runs.
			View oldContent = CurrentContent != null ? CurrentContent.Content : null;
			if (CurrentContent != null) {
				CurrentContent.Pause ();
			}

			alphaAnim.AnimationEnd += (object sender, Animation.AnimationEndEventArgs e) => {
				// Remove old content
				ContentViewContainer.RemoveView(oldContent);

				// Add new content view 
				if (contentBase.Content != null) {
					contentBase.Content.SetBackgroundResource (Resource.Drawable.ContentContainerBackgroundDrawable);
					ContentViewContainer.AddView (contentBase.Content);
					contentBase.Resume ();
					contentBase.Content.LayoutParameters = new FrameLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

					// Slide in new content when it can go back, fade it in otherwise
					contentBase.Content.StartAnimation(contentBase.CanGoBack ? new TranslateAnimation(oldContent.Width, 0, 0, 0) { Duration = animLength} : new AlphaAnimation(0f, 1f) { Duration = animLength});
				}
			};
			// For the first page there is no old content, so the new content is added and resumed
			// at once, with no fade.
			if (oldContent != null) {
				oldContent.StartAnimation (alphaAnim);
			} else if (contentBase.Content != null) {
				contentBase.Content.SetBackgroundResource (Resource.Drawable.ContentContainerBackgroundDrawable);
				ContentViewContainer.AddView (contentBase.Content);
				contentBase.Resume ();
				contentBase.Content.LayoutParameters = new FrameLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
			}

			// Animate out old footer
			posAnimToBack = new TranslateAnimation(0f, 
                                                    0f, 0, 
                                                    FooterViewContainer.Height);
			posAnimToBack.Duration = animLength;
			posAnimToBack.AnimationEnd += (object sender, Animation.AnimationEndEventArgs e) => {
				FooterViewContainer.RemoveAllViews ();

				// Move in new footer
				if (contentBase.Footer != null) {
					FooterViewContainer.AddView (contentBase.Footer);
					contentBase.Footer.LayoutParameters = new FrameLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
				}

				// The new footer slides up from below by the container's height, reversing the
				// slide-out.
				FooterViewContainer.StartAnimation(new TranslateAnimation(0f, 0f, FooterViewContainer.Height, 0f) { Duration = animLength});
			};
			FooterViewContainer.StartAnimation (posAnimToBack);

			// Remember current content controller
			CurrentContent = contentBase;
		}

		public void Resume()
		{
			if (CurrentContent != null) {
				CurrentContent.Resume ();
			}
		}

		public void Pause()
		{
			if (CurrentContent != null) {
				CurrentContent.Pause ();
			}
		}

		public void NavigateBack()
		{
			// For example, a stack of [A, B] becomes [A], and A is presented. If A has CanGoBack
			// false, PresentContent removes it and adds it back, so the stack is unchanged.
			NavigationStack.RemoveAt (NavigationStack.Count - 1);
			NavigationStack.Last ().Present ();
		}
	}
}
