/*
 * A tappable caption panel: setting Text pushes the value into the PanelCaption label, the
 * PanelStyle setter recolours the outer layout and caption, and taps are passed on through
 * PanelTapped.
 */
using System;
using Xamarin.Forms;

namespace Gardaria.GarbeVex.Controls
{
    public partial class InformationPanel : UserControl
    {
        /// <summary>
        /// This is a plain delegate field, not an event; Panel_OnTapped invokes it with the panel
        /// as sender and does nothing when it is null.
        /// </summary>
        public EventHandler PanelTapped;
        public static readonly BindableProperty TextProperty = BindableProperty.Create(
            propertyName: "Text",
            returnType: typeof(string), 
            declaringType: typeof(InformationPanel), 
            defaultValue: default(string), 
            defaultBindingMode: BindingMode.OneWay, 
            validateValue: null,
            propertyChanged: OnTextChanged);
        private InformationPanelStyle _panelStyle;

        public InformationPanel()
        {
            InitializeComponent();
            //no shadow needed for this panel, silly default has it and we need to override
            this.HasShadow = false;
        }

        /// <summary>
        /// BindableProperty.Create needs this static callback, so it casts the bindable back to the
        /// panel and copies the new value into the caption.
        /// </summary>
        private static void OnTextChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var panel = (InformationPanel)bindable;
            var panelCaption = panel.FindByViewPrivate<Label>("PanelCaption");
            panelCaption.Text = newValue as string;
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        protected string PanelBackgroundColorGeneral
        {
            get
            {
                // This picks the grey for the default branch of PanelStyle by platform.
                return Device.RuntimePlatform == Device.iOS ? "DEDEDE" : "D1D1D1";
            }
        }

        public InformationPanelStyle PanelStyle
        {
            get { return _panelStyle; }
            // Colours are applied only here, so until PanelStyle is assigned the panel keeps the
            // markup's colours; any value other than Important takes the default branch.
            set
            {
                _panelStyle = value;
                switch (_panelStyle)
                {
                    case InformationPanelStyle.Important:
                        OuterLayout.BackgroundColor = Color.FromHex("FF9C9C");
                        PanelCaption.TextColor = Color.FromHex("595959");
                        break;
                    default:
                        OuterLayout.BackgroundColor = Color.FromHex(PanelBackgroundColorGeneral);
                        PanelCaption.TextColor = Color.FromHex("828282");
                        break;
                }
            }
        }

        private void Panel_OnTapped(object sender, EventArgs e)
        {
            PanelTapped?.Invoke(this, e);
        }
    }
}
