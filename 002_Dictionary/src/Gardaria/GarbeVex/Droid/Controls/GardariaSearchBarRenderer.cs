/*
 * Android renderer for GardariaSearchBar that recolors the native search field and its inner text
 * box. It also hooks the element's FocusRequested to a handler that focuses that text box and
 * brings up the soft keyboard. OnElementChanged styles the control first, then Bind detaches the
 * handler from the old element and attaches it to the new one. The inner EditText is looked up by
 * the framework id search_src_text each time. If that lookup finds nothing, styling and focusing
 * are skipped without error.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Gardaria.GarbeVex.Controls;
using Gardaria.GarbeVex.Droid.Controls;
using Java.Interop;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(GardariaSearchBar), typeof(GardariaSearchBarRenderer))]

namespace Gardaria.GarbeVex.Droid.Controls
{
    /// <summary>
    /// Restyles the platform search field and lets an GardariaSearchBar ask for focus and the
    /// keyboard.
    /// </summary>
    public class GardariaSearchBarRenderer : SearchBarRenderer
    {
        public GardariaSearchBarRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<SearchBar> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            {
                Control.SetBackgroundColor(Android.Graphics.Color.Rgb(232, 232, 232));

                // A fully qualified "android:id/..." name already carries its type and package, so
                // both of those arguments are passed as null.
                int resSearchSourceTextId = Control.Context.Resources.GetIdentifier("android:id/search_src_text", null, null);
                var searchSourceTextView = Control.FindViewById(resSearchSourceTextId) as EditText;

                if (searchSourceTextView != null)
                {
                    searchSourceTextView.SetTextColor(Android.Graphics.Color.Rgb(110, 110, 110));
                    searchSourceTextView.SetHintTextColor(Android.Graphics.Color.Rgb(128, 128, 128));
                    searchSourceTextView.SetCursorVisible(true);
                    searchSourceTextView.SetSingleLine(true);
                }
            }

            Bind(e);
        }

        private void Bind(ElementChangedEventArgs<SearchBar> e)
        {
            if (e.OldElement != null)
            {
                var oldSearchBarElement = e.OldElement as GardariaSearchBar;

                if (oldSearchBarElement != null)
                {
                    oldSearchBarElement.FocusRequested -= OnFocusRequested;
                }
            }

            if (Element != null)
            {
                var searchBarElement = Element as GardariaSearchBar;

                if (searchBarElement != null)
                {
                    // Plain assignment replaces any handler already stored on the element, so only
                    // this renderer's handler is called.
                    searchBarElement.FocusRequested = OnFocusRequested;
                }
            }
        }

        private void OnFocusRequested (object sender, EventArgs args)
        {
            // A focus request that arrives while no native control exists is ignored.
            if (Control == null)
                return;

            int resSearchSourceTextId = Control.Context.Resources.GetIdentifier("android:id/search_src_text", null, null);
            var searchSourceTextView = Control.FindViewById(resSearchSourceTextId) as EditText;

            if (searchSourceTextView == null)
                return;

            searchSourceTextView.RequestFocus();

            Android.Views.InputMethods.InputMethodManager imm = (Android.Views.InputMethods.InputMethodManager)Android.App.Application.Context.ApplicationContext.GetSystemService(Context.InputMethodService);
            // ToggleSoftInput with the Forced flag shows the keyboard even though focus was set
            // from code rather than by a touch.
            imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Forced, Android.Views.InputMethods.HideSoftInputFlags.ImplicitOnly);
        }
    }
}
