/*
 * A find-in-page bar whose two bindable properties push their values into child views. Text sets
 * the label FindByViewPrivate returns for "SearchWord", and MatchesCount enables or dims the
 * previous and next images along with that label. The three tap handlers re-raise their taps
 * through the CloseTapped, PreviousTapped and NextTapped delegates, with the panel as sender.
 */
using Xamarin.Forms;

namespace Gardaria.GarbeVex.Controls
{
	public partial class FindInPagePanel : UserControl
	{
		/// <summary>
		/// Two-way by default, so a binding also receives values set on the panel, and each change
		/// runs OnTextChanged.
		/// </summary>
		public static readonly BindableProperty TextProperty = BindableProperty.Create(
			propertyName: "Text",
			returnType: typeof(string),
			declaringType: typeof(FindInPagePanel),
			defaultValue: null,
			defaultBindingMode: BindingMode.TwoWay,
			validateValue: null,
			propertyChanged: OnTextChanged);

		public static void OnTextChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var self = (FindInPagePanel)bindable;
			var searchWord = self.FindByViewPrivate<Label>("SearchWord");
			// A non-string value becomes null through the as cast rather than throwing.
			searchWord.Text = newValue as string;
		}

		public string Text
		{
			get { return (string)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}

		public static readonly BindableProperty MatchesCountProperty = BindableProperty.Create(
				propertyName: "MatchesCount",
				returnType: typeof(int),
				declaringType: typeof(FindInPagePanel),
				defaultValue: 0,
				defaultBindingMode: BindingMode.TwoWay,
				validateValue: null,
				propertyChanged: OnMatchesCountChanged);

		static void OnMatchesCountChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var self = (FindInPagePanel)bindable;

			// A zero or negative count disables navigation: for example, 0 gives IsEnabled false
			// and opacity 0.4, while 3 gives true and 1.
			bool isEnabled = (int)newValue > 0;
			double opacity = isEnabled ? 1 : 0.4;

			var goToNextImageButton = self.FindByViewPrivate<Image>("GoToNextImageButton");
			goToNextImageButton.Opacity = opacity;
			goToNextImageButton.IsEnabled = isEnabled;

			var goToPrevImageButton = self.FindByViewPrivate<Image>("GoToPrevImageButton");
			goToPrevImageButton.Opacity = opacity;
			goToPrevImageButton.IsEnabled = isEnabled;

			var searchWord = self.FindByViewPrivate<Label>("SearchWord");
			searchWord.Opacity = opacity;
			searchWord.IsEnabled = isEnabled;
		}

		public int MatchesCount
		{
			get { return (int)GetValue(MatchesCountProperty); }
			set { SetValue(MatchesCountProperty, value); }
		}

		/// <summary>
		/// These stay null until a caller assigns one, and the handlers below then skip the call
		/// through ?.Invoke.
		/// </summary>
		public System.EventHandler CloseTapped;
		public System.EventHandler PreviousTapped;
		public System.EventHandler NextTapped;

		public FindInPagePanel()
		{
			InitializeComponent();
		}

		void ShowPrevious_OnTapped(object sender, System.EventArgs e)
		{
			this.PreviousTapped?.Invoke(this, e);
		}

		void ShowNext_OnTapped(object sender, System.EventArgs e)
		{
			this.NextTapped?.Invoke(this, e);
		}

		void Close_OnTapped(object sender, System.EventArgs e)
		{
			this.CloseTapped?.Invoke(this, e);
		}
	}
}
