/*
 * Builds the About page: a header, a scrollable body with localized text, a single-line code field
 * with a submit button, and the default footer. Pressing Enter in the field or tapping the button
 * passes the typed code to UnlockDictionary. UnlockDictionary asks DictionaryManager for a
 * dictionary matching the code, logs analytics events, and shows an alert. Tapping OK on the alert
 * runs Dismiss and, only when a dictionary was unlocked, presents a DictionaryContent for it.
 */
using System;
using Android.Widget;
using Android.Views;
using Android.OS;
using Dictionary.Core;
using Android.Graphics;

namespace Dictionary.Android
{
	public class AboutContent : ContentBase
	{
		MainContainer mainContainer;

		public AboutContent(MainContainer mainContainer)
			: base(mainContainer)
		{
			this.mainContainer = mainContainer;
			// Header, Content and Footer must all be set here, before Present, because
			// MainContainer.PresentContent reads these three properties when it swaps the page in.
			CreateTextHeader (LocalizationManager.Instance.GetText("About"));
			Content = CreateContent ();
			Footer = CreateDefaultFooter ();

			Dictionary.Core.Analytics.Instance.LogAnalyticEvent (string.Format("Page opened: {0}", "About"));
		}

		public View CreateContent()
		{
			ScrollView scrollView = new ScrollView(mainContainer.Context);
			LinearLayout containerLayout = new LinearLayout(mainContainer.Context);
			containerLayout.Orientation = Orientation.Vertical;
			containerLayout.SetGravity (GravityFlags.CenterHorizontal);

			// Set text control
			TextView aboutText = new TextView (mainContainer.Context);
			aboutText.LayoutParameters = new RelativeLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			aboutText.Text = LocalizationManager.Instance.GetText ("AboutText");
			aboutText.SetPadding (20, 20, 20, 20);
			aboutText.SetTextAppearance (mainContainer.Context, global::Android.Resource.Style.TextAppearanceMedium);
			containerLayout.AddView (aboutText);

			// The field is the screen width minus 80 pixels; on a 1080-pixel-wide screen that is
			// 1000 pixels. The button below uses the same width, so the two line up.
			EditText promoTextField = new EditText (mainContainer.Context) {
				LayoutParameters = new LinearLayout.LayoutParams (global::Android.Content.Res.Resources.System.DisplayMetrics.WidthPixels - 80, ViewGroup.LayoutParams.WrapContent) { 
					TopMargin = 20
				},
			};
			// Tapping the field clears it, so a new code always starts from an empty field.
			promoTextField.Click += delegate {
				promoTextField.Text = string.Empty;
			};
			promoTextField.KeyPress += (object sender, View.KeyEventArgs e) => {
				// Only the key-up of Enter submits. One Enter press sends a down and an up event,
				// so reacting to one of them gives a single unlock attempt.
				if (e.KeyCode == Keycode.Enter && e.Event.Action == KeyEventActions.Up){
					UnlockDictionary(promoTextField.Text);
					e.Handled = true;
				} else {
					// Every other key reaches the field.
					e.Handled = false;
				}
			};
			promoTextField.Hint = LocalizationManager.Instance.GetText ("promoTextField");
			promoTextField.SetSingleLine (true);
			containerLayout.AddView (promoTextField);

			// Set button
			Button sendButton = new Button (mainContainer.Context) {
				LayoutParameters = new LinearLayout.LayoutParams (global::Android.Content.Res.Resources.System.DisplayMetrics.WidthPixels - 80, ViewGroup.LayoutParams.WrapContent) { 
					TopMargin = 20
				},
			};
			sendButton.Text = LocalizationManager.Instance.GetText ("submitPromoButton");
			sendButton.SetBackgroundResource (Resource.Drawable.darkbtn);
			sendButton.SetTextColor (Color.White);
			sendButton.Click += delegate {
				UnlockDictionary (promoTextField.Text);
			};
			containerLayout.AddView (sendButton);

			scrollView.AddView(containerLayout);
			return scrollView;
		}

		void UnlockDictionary(string password)
		{
			// A null or empty code never reaches DictionaryManager. The error dialog gets null as
			// its info, so OK only closes the dialog.
			if (string.IsNullOrEmpty (password)) {
				ShowDialog (LocalizationManager.Instance.GetText ("Error"), LocalizationManager.Instance.GetText ("UnlockDictionary"), null);
				return;
			}

			Dictionary.Core.Analytics.Instance.LogAnalyticEvent (
				string.Format("Unlock"));

			// A null result means the code matched no dictionary, and the else branch shows the
			// invalid-code error.
			var unlockedDictionaryInfo = DictionaryManager.Instance.UnlockDictionaryForPassword (password);
			if (unlockedDictionaryInfo != null) {
				Dictionary.Core.Analytics.Instance.LogAnalyticEvent (
					string.Format("Unlocked"),
					new System.Collections.Generic.KeyValuePair<string, string>("dictionaryID", unlockedDictionaryInfo.Id));

				ShowDialog (unlockedDictionaryInfo.Name, LocalizationManager.Instance.GetText ("unlockedDictionaryInfo"), unlockedDictionaryInfo);
			} else {
				ShowDialog (LocalizationManager.Instance.GetText ("Error"), LocalizationManager.Instance.GetText ("unlockedDictionaryInfoInvalidCode"), unlockedDictionaryInfo);
			}
		}

		private void ShowDialog(string title, string text, Dictionary.Core.DictionaryInfo unlockedDictionaryInfo)
		{
			// On OK, Dismiss runs first. This class does not override it, so the empty ContentBase
			// version is used. A DictionaryContent is then presented only for a non-null info, and
			// both error paths pass null.
			new global::Android.App.AlertDialog.Builder(mainContainer.Context).SetTitle (title).SetMessage (text).SetNeutralButton(global::Android.Resource.String.Ok, (sender, e) => {
				Dismiss ();
				if (unlockedDictionaryInfo != null)
				{
					new DictionaryContent(mainContainer, unlockedDictionaryInfo).Present();
				}
			}).Create ().Show ();
		}

		/// <summary>
		/// Returning false makes MainContainer.PresentContent drop the top navigation entry before
		/// adding this page, and it makes the new content fade in rather than slide.
		/// </summary>
		public override bool CanGoBack {
			get {
				return false;
			}
		}
	}
}
