/*
 * ViewCell that exposes a caption, a current value and a value range as bindable properties, all
 * bound two-way by default. The defaults are an empty caption, Value 0, MinValue 0 and MaxValue
 * 100. A bound source can therefore read the value that SliderValueChanged writes and can also set
 * the range. SliderValueChanged is the entry point for new values from the slider, and the cell
 * stores each value exactly as it receives it.
 */
using Xamarin.Forms;

namespace Gardaria.GarbeVex.Controls
{
    public class GardariaSliderViewCell: ViewCell
    {
        public static readonly BindableProperty CaptionProperty = BindableProperty.Create("Caption",
            typeof (string), 
            typeof (GardariaSliderViewCell), 
            string.Empty, 
            BindingMode.TwoWay, 
            null);

        /// <summary>
        /// Two-way by default, so a value that SliderValueChanged stores is written back to a bound
        /// source property.
        /// </summary>
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(
            "Value", 
            typeof (float), 
            typeof (GardariaSliderViewCell), 
            0F, 
            BindingMode.TwoWay, 
            null);

        public static readonly BindableProperty MinValueProperty = BindableProperty.Create("MinValue",
            typeof(float),
            typeof(GardariaSliderViewCell),
            0f,
            BindingMode.TwoWay,
            null);

        public static readonly BindableProperty MaxValueProperty = BindableProperty.Create("MaxValue",
            typeof(float),
            typeof(GardariaSliderViewCell),
            100f,
            BindingMode.TwoWay,
            null);

        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }

        public float Value
        {
            get { return (float)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Assigns the value through ValueProperty so that bindings and change notification fire,
        /// for example 42.5 becomes Value 42.5.
        /// </summary>
        public void SliderValueChanged(float value)
        {
            Value = value;
        }

        public float MinValue
        {
            get { return (float)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        public float MaxValue
        {
            get { return (float)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }
    }
}
