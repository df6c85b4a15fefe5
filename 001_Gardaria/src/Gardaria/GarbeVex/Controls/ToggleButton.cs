/*
 * Clicking flips IsToggled through the two-way bindable property. Each change of that property,
 * and being added to a parent, moves the button into the matching visual state.
 */
using Xamarin.Forms;

namespace Gardaria.GarbeVex.Controls
{
    /// <summary>
    /// A button that flips IsToggled when clicked and shows it through the visual states
    /// ToggledOn and ToggledOff.
    /// </summary>
    public class ToggleButton : Button
    {
        public static readonly BindableProperty IsToggledProperty = BindableProperty.Create(
            nameof(IsToggled), typeof(bool), typeof(ToggleButton), false, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((ToggleButton)bindable).UpdateState());

        public ToggleButton()
        {
            // Goes through the property setter, so a two-way binding hears of the change and the
            // visual state follows.
            Clicked += (sender, e) => IsToggled = !IsToggled;
        }

        public bool IsToggled
        {
            get { return (bool)GetValue(IsToggledProperty); }
            set { SetValue(IsToggledProperty, value); }
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            // The property-changed callback does not fire for the default false, so without this
            // an untoggled button would never enter ToggledOff.
            UpdateState();
        }

        void UpdateState()
        {
            VisualStateManager.GoToState(this, IsToggled ? "ToggledOn" : "ToggledOff");
        }
    }
}
