// Stand-in for Xamarin.Forms.Platform.Android: Forms.Init, FormsAppCompatActivity.LoadApplication, the renderer base classes and ExportRenderer; pages and renderers are kept in AndroidStandIn.FormsPlatform.
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using AndroidStandIn;
using Xamarin.Forms.Internals;
using AView = Android.Views.View;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed partial class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }

    public static partial class Forms
    {
        /// <summary>
        /// Puts the platform services into Device.PlatformServices, the system resources into DependencyService,
        /// and registers the [assembly: ExportRenderer] renderers and [assembly: Dependency] services.
        /// </summary>
        public static void Init(Context activity, Bundle bundle)
        {
            Device.PlatformServices = new PlatformServices();
            Device.Info = new PlatformServices.Info();
            // The idiom is always a phone here. Xamarin.Forms picks the tablet idiom when the
            // screen's smallest width is at least 600 dp.
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, PlatformServices.SystemResources>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public partial class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public partial interface IVisualElementRenderer : IRegisterable, IDisposable
    {
        VisualElement Element { get; }
        AView View { get; }
        void SetElement(VisualElement element);
    }

    public static partial class Platform
    {
        private static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> Renderers = new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();

        public static IVisualElementRenderer GetRenderer(VisualElement element) => Renderers.TryGetValue(element, out var renderer) ? renderer : null;

        public static void SetRenderer(VisualElement element, IVisualElementRenderer renderer)
        {
            Renderers.Remove(element);
            if (renderer != null)
                Renderers.Add(element, renderer);
        }
    }

    /// <summary>
    /// A renderer is the element's Android view: it gets the element through SetElement and follows its property
    /// changes until it is disposed.
    /// </summary>
    public abstract partial class VisualElementRenderer<TElement> : FrameLayout, IVisualElementRenderer where TElement : VisualElement
    {
        protected VisualElementRenderer(Context context) : base(context)
        {
        }

        public TElement Element { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;

        public AView View => this;

        void IVisualElementRenderer.SetElement(VisualElement element) => SetElement((TElement)element);

        public void SetElement(TElement element)
        {
            var old = Element;
            if (old != null)
            {
                old.PropertyChanged -= OnElementPropertyChanged;
                Platform.SetRenderer(old, null);
            }
            Element = element;
            if (element != null)
            {
                element.PropertyChanged += OnElementPropertyChanged;
                Platform.SetRenderer(element, this);
            }
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
        {
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        public virtual SizeRequest GetDesiredSize(int widthConstraint, int heightConstraint)
        {
            // The constraints are returned as the size here. Xamarin.Forms measures the native
            // view and returns the size it asks for.
            return new SizeRequest(new Size(widthConstraint, heightConstraint));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && Element != null)
            {
                Element.PropertyChanged -= OnElementPropertyChanged;
                Platform.SetRenderer(Element, null);
            }
            base.Dispose(disposing);
        }
    }

    public abstract partial class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
    {
        protected ViewRenderer(Context context) : base(context)
        {
        }

        public TNativeView Control { get; private set; }

        protected void SetNativeControl(TNativeView control)
        {
            if (Control != null)
                RemoveView(Control);
            Control = control;
            AddView(control);
        }
    }

    public partial class ViewRenderer : ViewRenderer<View, AView>
    {
        public ViewRenderer(Context context) : base(context)
        {
        }
    }

    /// <summary>
    /// A SearchView for a SearchBar: the text goes both ways, the keyboard's search key presses the bar's search.
    /// </summary>
    public partial class SearchBarRenderer : ViewRenderer<SearchBar, SearchView>
    {
        public SearchBarRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<SearchBar> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null)
                return;
            if (Control == null)
            {
                var searchView = new SearchView(Context);
                searchView.QueryTextChange += (sender, args) =>
                {
                    if (Element != null && (Element.Text ?? string.Empty) != args.NewText)
                        ((IElementController)Element).SetValueFromRenderer(SearchBar.TextProperty, args.NewText);
                };
                searchView.QueryTextSubmit += (sender, args) => ((ISearchBarController)Element)?.OnSearchButtonPressed();
                SetNativeControl(searchView);
            }
            Control.SetQuery(Element.Text, false);
            Control.QueryHint = Element.Placeholder;
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (Control == null)
                return;
            // Only Text and Placeholder are followed here. Xamarin.Forms' renderer also follows
            // colors, font and other properties.
            if (e.PropertyName == SearchBar.TextProperty.PropertyName && Control.Query != (Element.Text ?? string.Empty))
                Control.SetQuery(Element.Text, false);
            else if (e.PropertyName == SearchBar.PlaceholderProperty.PropertyName)
                Control.QueryHint = Element.Placeholder;
        }
    }

    /// <summary>
    /// The activity that hosts a Forms application: its pages are shown by AndroidStandIn.FormsPlatform.
    /// </summary>
    public partial class FormsAppCompatActivity : Activity
    {
        private Application _application;
        private bool _startedBefore;

        public FormsPlatform FormsPlatform { get; private set; }

        protected void LoadApplication(Application application)
        {
            _application = application;
            Application.SetCurrentApplication(application);
            FormsPlatform = new FormsPlatform(this, application);
            SetContentView(FormsPlatform.Root);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (_startedBefore)
                _application?.SendResume();
            else
                _application?.SendStart();
            _startedBefore = true;
        }

        protected override void OnStop()
        {
            base.OnStop();
            _application?.SendSleep();
        }

        public override void OnBackPressed()
        {
            if (_application?.MainPage != null && _application.MainPage.SendBackButtonPressed())
                return;
            base.OnBackPressed();
        }

        protected override void OnDestroy()
        {
            FormsPlatform?.Dispose();
            base.OnDestroy();
        }
    }
}
