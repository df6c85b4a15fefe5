/*
 * SearchBar that asks for a height of 44 on Android and lets code request focus by raising
 * FocusRequested to any subscriber.
 */
using System;
using Xamarin.Forms;

namespace Gardaria.GarbeVex.Controls
{
    public class GardariaSearchBar : SearchBar
    {
        public EventHandler FocusRequested;

        public GardariaSearchBar()
            :base()
        {
            if (Device.RuntimePlatform == Device.Android)
            {
                HeightRequest = 44;
            }   
        }

        public void RequestFocus()
        {
            // With no subscriber attached, requesting focus does nothing.
            if (FocusRequested != null)
                FocusRequested(this, EventArgs.Empty);
        }
    }
}
