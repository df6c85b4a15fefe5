// Stand-in for Xamarin.Forms' Android Platform and NavigationPageRenderer: shows the application's pages, gives each [assembly: ExportRenderer] element its renderer, and turns alerts and action sheets into dialogs.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using Application = Xamarin.Forms.Application;

namespace AndroidStandIn
{
    public partial class FormsPlatform : IDisposable
    {
        private readonly Context _context;
        private readonly Application _application;
        private NavigationPage _navigation;

        public FormsPlatform(Context context, Application application)
        {
            _context = context;
            _application = application;
            Root = new FrameLayout(context);
            application.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                    ShowMainPage();
            };
            application.ModalPushed += (sender, e) => OnModalPushed(e.Modal);
            application.ModalPopped += (sender, e) => OnModalPopped(e.Modal);
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => ShowAlert(args));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) => ShowActionSheet(args));
            ShowMainPage();
        }

        /// <summary>
        /// The renderers' views of the page shown.
        /// </summary>
        public FrameLayout Root { get; }

        /// <summary>
        /// The page on the screen: the top modal page, else the navigation's current page, else the main page.
        /// </summary>
        public Page CurrentPage
        {
            get
            {
                var main = _application.MainPage;
                if (main == null)
                    return null;
                var modal = main.Navigation.ModalStack.LastOrDefault();
                if (modal != null)
                    return modal;
                return main is NavigationPage navigation ? navigation.CurrentPage : main;
            }
        }

        private void ShowMainPage()
        {
            if (_navigation != null)
            {
                _navigation.Pushed -= OnPushed;
                _navigation.Popped -= OnPopped;
                _navigation.PoppedToRoot -= OnPopped;
            }
            _navigation = _application.MainPage as NavigationPage;
            if (_navigation != null)
            {
                _navigation.Pushed += OnPushed;
                _navigation.Popped += OnPopped;
                _navigation.PoppedToRoot += OnPopped;
            }
            if (_application.MainPage == null)
                return;
            AttachRenderers();
            ((IPageController)_application.MainPage).SendAppearing();
        }

        private void OnPushed(object sender, NavigationEventArgs e)
        {
            var stack = _navigation.Navigation.NavigationStack;
            if (stack.Count > 1)
                ((IPageController)stack[stack.Count - 2]).SendDisappearing();
            AttachRenderers();
            ((IPageController)e.Page).SendAppearing();
        }

        private void OnPopped(object sender, NavigationEventArgs e)
        {
            var popped = e is PoppedToRootEventArgs toRoot ? toRoot.PoppedPages.ToList() : new List<Page> { e.Page };
            foreach (var page in popped)
            {
                ((IPageController)page).SendDisappearing();
                foreach (var element in Elements(page))
                    RemoveRenderer(element);
            }
            AttachRenderers();
            ((IPageController)CurrentPage).SendAppearing();
        }

        /// <summary>
        /// Every visual element of the page, the page first.
        /// </summary>
        public static IEnumerable<VisualElement> Elements(Element element)
        {
            if (element is VisualElement visual)
                yield return visual;
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                foreach (var descendant in Elements(child))
                    yield return descendant;
            }
        }

        /// <summary>
        /// Gives each element of the page shown that has an exported renderer and none yet its renderer.
        /// </summary>
        public void AttachRenderers()
        {
            var page = CurrentPage;
            if (page == null)
                return;
            foreach (var element in Elements(page).ToList())
            {
                if (Xamarin.Forms.Platform.Android.Platform.GetRenderer(element) != null)
                    continue;
                var rendererType = Registrar.Registered.GetHandlerTypeForObject(element);
                // Here, an element gets no view unless its type has a renderer registered through
                // ExportRenderer. Xamarin.Forms gives every element a renderer and falls back to
                // default ones.
                if (rendererType == null || !typeof(IVisualElementRenderer).IsAssignableFrom(rendererType))
                    continue;
                var renderer = (IVisualElementRenderer)Activator.CreateInstance(rendererType, _context);
                // Each view goes straight into Root, a flat frame. In Xamarin.Forms it goes into
                // the view of the parent element's renderer.
                Root.AddView(renderer.View);
                renderer.SetElement(element);
            }
            ShowCurrentPage();
        }

        private void RemoveRenderer(VisualElement element)
        {
            var renderer = Xamarin.Forms.Platform.Android.Platform.GetRenderer(element);
            if (renderer == null)
                return;
            Root.RemoveView(renderer.View);
            renderer.Dispose();
        }

        private void ShowAlert(AlertArguments args)
        {
            var builder = new AlertDialog.Builder(_context).SetTitle(args.Title).SetMessage(args.Message);
            if (args.Accept != null)
                builder.SetPositiveButton(args.Accept, (s, e) => args.SetResult(true));
            builder.SetNegativeButton(args.Cancel, (s, e) => args.SetResult(false));
            builder.SetOnCancelListener(new CancelListener(() => args.SetResult(false)));
            builder.Show();
        }

        private void ShowActionSheet(ActionSheetArguments args)
        {
            var items = args.Buttons.ToList();
            if (args.Destruction != null)
                items.Insert(0, args.Destruction);
            var builder = new AlertDialog.Builder(_context).SetTitle(args.Title)
                .SetItems(items.ToArray(), (s, e) => args.SetResult(items[e.Which]));
            if (args.Cancel != null)
                builder.SetPositiveButton(args.Cancel, (s, e) => args.SetResult(args.Cancel));
            builder.SetOnCancelListener(new CancelListener(() => args.SetResult(args.Cancel)));
            builder.Show();
        }

        /// <summary>
        /// The activity is destroyed: the renderers of its pages are disposed.
        /// </summary>
        public void Dispose()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
            var main = _application.MainPage;
            if (main != null)
                foreach (var element in Elements(main).Concat(main.Navigation.ModalStack.SelectMany(Elements)).ToList())
                    RemoveRenderer(element);
        }

        private class CancelListener : Java.Lang.Object, IDialogInterfaceOnCancelListener
        {
            private readonly Action _onCancel;

            public CancelListener(Action onCancel)
            {
                _onCancel = onCancel;
            }

            public void OnCancel(IDialogInterface dialog) => _onCancel();
        }
    }
}
