// Stand-in for Xamarin.Forms' Android renderers of the built-in views (Label, Button, ListView and its cells, views with a
// tap gesture) and for the toolbar as the activity's options menu; the page shown gives the activity its title and menu.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidStandIn;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using AButton = Android.Widget.Button;
using AListView = Android.Widget.ListView;
using AView = Android.Views.View;
using Button = Xamarin.Forms.Button;
using ListView = Xamarin.Forms.ListView;
using View = Xamarin.Forms.View;

[assembly: ExportRenderer(typeof(Label), typeof(LabelRenderer))]
[assembly: ExportRenderer(typeof(Button), typeof(ButtonRenderer))]
[assembly: ExportRenderer(typeof(ListView), typeof(ListViewRenderer))]
[assembly: ExportRenderer(typeof(View), typeof(TapRenderer))]

namespace Xamarin.Forms.Platform.Android
{
    public partial class LabelRenderer : ViewRenderer<Label, TextView>
    {
        public LabelRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);
            if (Control == null)
                SetNativeControl(new TextView(Context));
            if (Element != null)
                Control.Text = FormsPlatform.TextOf(Element);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // Only the text follows the label here; Xamarin.Forms' label renderer also applies
            // colour, font and alignment changes.
            if (e.PropertyName == Label.TextProperty.PropertyName || e.PropertyName == Label.FormattedTextProperty.PropertyName)
                Control.Text = FormsPlatform.TextOf(Element);
        }
    }

    public partial class ButtonRenderer : ViewRenderer<Button, AButton>
    {
        public ButtonRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);
            if (Control == null)
            {
                var button = new AButton(Context);
                // A click sends Clicked alone here; Xamarin.Forms also sends Pressed and Released
                // from touches on the button.
                button.Click += (sender, args) => ((IButtonController)Element)?.SendClicked();
                SetNativeControl(button);
            }
            if (Element != null)
                Control.Text = Element.Text;
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Button.TextProperty.PropertyName)
                Control.Text = Element.Text;
        }
    }

    /// <summary>
    /// A list whose rows are its cells as the list's template makes them: a text cell's texts, a view cell's labels
    /// and tappable parts. Tapping a row taps the list's row.
    /// </summary>
    public partial class ListViewRenderer : ViewRenderer<ListView, AListView>
    {
        public ListViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
        {
            base.OnElementChanged(e);
            if (Control == null)
            {
                var list = new AListView(Context);
                // The tapped position goes to NotifyRowTapped with no cell here, unlike
                // Xamarin.Forms, which passes the tapped cell along.
                list.ItemClick += (sender, args) => Element?.NotifyRowTapped(args.Position, null);
                SetNativeControl(list);
            }
            if (Element != null)
                Control.Adapter = new CellAdapter(Element, Context);
        }

        private class CellAdapter : BaseAdapter
        {
            private readonly ListView _list;
            private readonly Context _context;

            public CellAdapter(ListView list, Context context)
            {
                _list = list;
                _context = context;
            }

            private ITemplatedItemsList<Cell> Cells => ((ITemplatedItemsView<Cell>)_list).TemplatedItems;

            public override int Count => Cells.Count;

            public override Java.Lang.Object GetItem(int position) => null;

            public override long GetItemId(int position) => position;

            /// <summary>
            /// Every call builds a new row and ignores convertView, unlike Xamarin.Forms, which
            /// reuses cell views; a cell that is neither a text cell nor a view cell gives an empty
            /// row.
            /// </summary>
            public override AView GetView(int position, AView convertView, ViewGroup parent)
            {
                var row = new LinearLayout(_context);
                switch (Cells[position])
                {
                    case TextCell text:
                        row.AddView(new TextView(_context) { Text = text.Text });
                        row.AddView(new TextView(_context) { Text = text.Detail });
                        break;
                    case ViewCell view:
                        foreach (var element in FormsPlatform.Elements(view.View))
                        {
                            if (element is Label label)
                                row.AddView(new TextView(_context) { Text = FormsPlatform.TextOf(label) });
                            else if (element is View tappable && TapRenderer.Taps(tappable).Any())
                                row.AddView(TapRenderer.TapView(tappable, _context));
                        }
                        break;
                }
                return row;
            }
        }
    }

    /// <summary>
    /// Any other view: shown only when it has a tap gesture, as a button named by its x:Name, first label or image; a tap
    /// runs its tap gestures.
    /// </summary>
    public partial class TapRenderer : ViewRenderer<View, AView>
    {
        public TapRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<View> e)
        {
            base.OnElementChanged(e);
            // Views without a tap gesture get no native control here; Xamarin.Forms renders every
            // view and raises taps from touches on it, not through a button.
            if (Control == null && Element != null && Taps(Element).Any())
                SetNativeControl(TapView(Element, Context));
        }

        internal static IEnumerable<TapGestureRecognizer> Taps(View view) => view.GestureRecognizers.OfType<TapGestureRecognizer>();

        internal static AView TapView(View view, Context context)
        {
            var label = FormsPlatform.Elements(view).OfType<Label>().Select(FormsPlatform.TextOf)
                .Concat(FormsPlatform.Elements(view).OfType<Image>().Select(i => (i.Source as FileImageSource)?.File)).FirstOrDefault(t => !string.IsNullOrEmpty(t));
            var button = new AButton(context) { Text = "tap: " + (view.StyleId ?? label ?? view.GetType().Name) };
            button.Click += (sender, args) =>
            {
                foreach (var tap in Taps(view).ToList())
                    tap.SendTapped(view);
            };
            return button;
        }
    }

    public partial class FormsAppCompatActivity
    {
        private readonly List<ToolbarItem> _menuItems = new List<ToolbarItem>();

        /// <summary>
        /// The toolbar items of the page shown (text and icon), primary ones first, each in the order of its priority.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            _menuItems.Clear();
            var page = FormsPlatform?.CurrentPage;
            if (page == null)
                return false;
            // Secondary items are only sorted after primary ones here; Xamarin.Forms moves them
            // into the overflow menu.
            _menuItems.AddRange(page.ToolbarItems.OrderBy(i => i.Order == ToolbarItemOrder.Secondary).ThenBy(i => i.Priority));
            for (var i = 0; i < _menuItems.Count; i++)
            {
                var icon = (_menuItems[i].IconImageSource as FileImageSource)?.File;
                // The icon's file name is appended to the title here instead of being set as the
                // item's icon, as Xamarin.Forms does.
                menu.Add(0, i, i, _menuItems[i].Text + (icon != null ? " (" + icon + ")" : ""));
            }
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId < 0 || item.ItemId >= _menuItems.Count)
                return false;
            ((IMenuItemController)_menuItems[item.ItemId]).Activate();
            return true;
        }
    }
}

namespace AndroidStandIn
{
    public partial class FormsPlatform
    {
        private readonly HashSet<Element> _watched = new HashSet<Element>();

        public static string TextOf(Label label) => label.FormattedText?.ToString() ?? label.Text;

        /// <summary>
        /// After a page change: the activity's title and menu follow the page shown, and only its visible views show.
        /// </summary>
        private void ShowCurrentPage()
        {
            var page = CurrentPage;
            if (page == null)
                return;
            // A page shown on the platform runs its alerts and action sheets (held back until then).
            page.IsPlatformEnabled = true;
            foreach (var element in Elements(page).Concat<Element>(page.ToolbarItems))
            {
                if (_watched.Add(element))
                    element.PropertyChanged += OnWatchedPropertyChanged;
            }
            if (_context is Android.App.Activity activity)
            {
                activity.Title = page.Title;
                activity.InvalidateOptionsMenu();
            }
            UpdateVisibility();
        }

        private void OnModalPushed(Page modal)
        {
            var below = modal.Navigation.ModalStack.Count > 1 ? modal.Navigation.ModalStack[modal.Navigation.ModalStack.Count - 2] : _navigation?.CurrentPage;
            if (below != null)
                ((IPageController)below).SendDisappearing();
            AttachRenderers();
            ((IPageController)modal).SendAppearing();
        }

        private void OnModalPopped(Page modal)
        {
            ((IPageController)modal).SendDisappearing();
            foreach (var element in Elements(modal))
                RemoveRenderer(element);
            AttachRenderers();
            ((IPageController)CurrentPage).SendAppearing();
        }

        private void OnWatchedPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == VisualElement.IsVisibleProperty.PropertyName)
                UpdateVisibility();
            else if (sender is ToolbarItem || e.PropertyName == Page.TitleProperty.PropertyName)
                ShowCurrentPage();
        }

        private void UpdateVisibility()
        {
            var onPage = new HashSet<VisualElement>(Elements(CurrentPage));
            for (var i = 0; i < Root.ChildCount; i++)
            {
                var view = Root.GetChildAt(i);
                var element = (view as IVisualElementRenderer)?.Element;
                var shown = element != null;
                for (Element e = element; shown && e != null && !(e is Page); e = e.Parent)
                    shown = !(e is VisualElement visual) || visual.IsVisible;
                shown = shown && onPage.Contains(element);
                view.Visibility = shown ? ViewStates.Visible : ViewStates.Gone;
            }
        }
    }
}
