/*
 * Provides the abstract base for pages shown by MainContainer. Each page fills the Header, Content
 * and Footer views that MainContainer places into its containers during Present. Each page also
 * answers CanGoBack, which decides whether it stacks on or replaces the top navigation entry. The
 * helpers build a text header, a default image footer, a flag drawable lookup, and tab-bar buttons
 * that are tracked so the selected one is shown disabled. The Dismiss, Resume and Pause hooks are
 * empty until a subclass overrides them.
 */
using System;
using Android.Widget;
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Graphics;
using Dictionary.Core;

namespace Dictionary.Android
{
	public abstract class ContentBase
	{
		protected MainContainer container;
		/// <summary>
		/// Holds every button made by CreateTabBarButton; SetTabBarButtonSelected walks this list.
		/// </summary>
		List<Button> tabBarButtons = new List<Button> ();

		protected ContentBase (MainContainer mainContainer)
		{
			this.container = mainContainer;
		}
		 
		public abstract bool CanGoBack {
			get;
		}

		public virtual View Header {
			get;
			protected set;
		}

		public virtual View Content {
			get;
			protected set;
		}

		public virtual View Footer {
			get;
			protected set;
		}

		protected void CreateTextHeader (string text)
		{
			TextView textHeader = new TextView (container.Context){ Text = text};
			textHeader.Gravity = GravityFlags.Center;
			textHeader.SetTextAppearance (container.Context, Resource.Style.HeaderText);
			Header = textHeader;
		}

		/// <summary>
		/// Unknown ids fall back to the same drawable as "en", so every dictionary gets some flag.
		/// </summary>
		protected int GetFlag(DictionaryInfo dictionaryInfo)
		{
			switch (dictionaryInfo.Id)
			{
			case "en":
				return Resource.Drawable.us;

			case "de":
				return Resource.Drawable.de;

			case "es":
				return Resource.Drawable.sp;

			case "fr":
				return Resource.Drawable.fr;

			case "ru":
				return Resource.Drawable.ru;

			default:
				return Resource.Drawable.us;
			}
		}

		public virtual void Present()
		{
			container.PresentContent (this);
		}

		protected View CreateDefaultFooter ()
		{
			ImageView image = new ImageView (container.Context);
			image.LayoutParameters = new LinearLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
			image.SetImageResource(Resource.Drawable.talnoRio_bottom);
			return image;
		}

		/// <summary>
		/// Footer must already be assigned, because its Context builds the button and its drawable.
		/// The tag identifies the button in click handling, and Weight 1 splits the row equally
		/// among the buttons.
		/// </summary>
		protected Button CreateTabBarButton(string title, int tag, int imageId, int leftPadding)
		{
			var tabButton = new Button (Footer.Context){ 
				LayoutParameters = new LinearLayout.LayoutParams (ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent) {
					TopMargin = 0,
					BottomMargin = 0,
					LeftMargin = 0,
					RightMargin = 0,
					Weight = 1
				},
				Text = title,
				TextSize =12,
				Tag = tag,
			};
			tabButton.SetBackgroundResource (Resource.Drawable.taborange);
			tabButton.SetTextColor (container.Context.Resources.GetColor(Resource.Color.footerTextColor));
			tabButton.SetCompoundDrawablesWithIntrinsicBounds (Footer.Context.Resources.GetDrawable (imageId), null, null, null);
			tabButton.SetIncludeFontPadding(false);
			tabButton.SetPadding (leftPadding, 0, 0, 0);
			tabButton.Gravity = GravityFlags.Left | GravityFlags.CenterVertical;
			tabBarButtons.Add (tabButton);
			// Selection is updated before TabBarButtonClicked, so an override already sees the
			// clicked button disabled.
			tabButton.Click += (object sender, EventArgs e) => {
				SetTabBarButtonSelected((int)((Button)sender).Tag);
				TabBarButtonClicked ((int)((Button)sender).Tag);
			};
			return tabButton;
		}

		protected void SetTabBarButtonSelected(int tag)
		{
			tabBarButtons.ForEach (i => i.Enabled = true);
			// Re-enabling all buttons, then disabling only the chosen one, marks it as selected
			// and stops it from firing again until another tab is picked.
			tabBarButtons.Find (i => (int)i.Tag == tag).Enabled = false;
		}

		protected virtual void TabBarButtonClicked(int tag)
		{

		}

		public virtual void Dismiss()
		{

		}

		public virtual void Resume()
		{

		}

		public virtual void Pause()
		{

		}

		/// <summary>
		/// Relies on MainContainer removing this page from the top of its stack and re-presenting
		/// the page beneath.
		/// </summary>
		public virtual void GoBack()
		{
			container.NavigateBack ();
		}
	}
}
