/*
 * Shows a pair of language labels and reports taps on the panel. The LangFrom and LangTo bindable
 * properties each have a change callback that casts the bound panel, gets a label through
 * FindByViewPrivate by name and copies the new string into its Text. Panel_OnTapped relays a tap
 * to the PanelTapped handler.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Gardaria.GarbeVex.Controls
{
    public partial class TranslationDirectionPanel
    {
        /// <summary>
        /// Defaults to an empty string; a change through either the setter or a one-way binding
        /// runs OnLangFromChanged.
        /// </summary>
        public static readonly BindableProperty LangFromProperty = BindableProperty.Create(
            "LangFrom", typeof(string), typeof(TranslationDirectionPanel),
            "", defaultBindingMode: BindingMode.OneWay, propertyChanged: OnLangFromChanged);

        public static readonly BindableProperty LangToProperty = BindableProperty.Create(
            "LangTo", typeof(string), typeof(TranslationDirectionPanel),
            "", defaultBindingMode: BindingMode.OneWay, propertyChanged: OnLangToChanged);

        public TranslationDirectionPanel()
        {
            InitializeComponent();
        }

        private static void OnLangFromChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var panel = (TranslationDirectionPanel) bindable;
            var label = panel.FindByViewPrivate<Label>("LangFromLabel");
            // The property is typed string, so the new value is a string or null.
            label.Text = (string) newValue;
        }
        public string LangFrom
        {
            get { return (string)GetValue(LangFromProperty); }
            set { SetValue(LangFromProperty, value); }
        }

        private static void OnLangToChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var panel = (TranslationDirectionPanel) bindable;
            var label = panel.FindByViewPrivate<Label>("LangToLabel");
            label.Text = (string) newValue;
        }
        public string LangTo
        {
            get { return (string)GetValue(LangToProperty); }
            set { SetValue(LangToProperty, value); }
        }

        /// <summary>
        /// A public field rather than an event, so outside code can replace or invoke it directly.
        /// </summary>
        public EventHandler PanelTapped;
        private void Panel_OnTapped(object sender, EventArgs e)
        {
            // With no handler attached the tap is ignored; the sender passed on is this panel, not
            // the original sender.
            PanelTapped?.Invoke(this, e);
        }
    }
}
