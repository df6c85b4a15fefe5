/*
 * Code-behind for a bookmarks list page: it takes its view model from the binding context, gives
 * that model a reference back to the page, and passes list selections and delete taps to it as
 * PageInfo items.
 */
using System;
using System.Collections.Generic;
using Gardaria.GarbeVex.Common;
using Gardaria.GarbeVex.ViewModels;
using Xamarin.Forms;

namespace Gardaria.GarbeVex.Pages
{
	public partial class BookmarksPage : ContentPage
	{
		private BookmarksPageViewModel ViewModel { get; set; }

		public BookmarksPage()
		{
			InitializeComponent();

			// BindingContext must already hold a BookmarksPageViewModel after InitializeComponent,
			// or this cast throws.
			ViewModel = (BookmarksPageViewModel)BindingContext;
			ViewModel.Page = this;
		    ViewModel.CurrentPage = this;
			Title = Localization.GardariaLocalizer.GetString("BookmarksPageName");
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
		}

		public void UpdateListViewBeginRefresh()
		{
			BookmarksListView.IsRefreshing = true;
		}

		public void UpdateListViewEndRefresh()
		{
			BookmarksListView.IsRefreshing = false;
		}

		private void BookmarksListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			// The type check skips null selections and items that are not PageInfo.
			if (e?.SelectedItem is PageInfo)
			{
				ViewModel.OnBookmarkSelected((PageInfo)e.SelectedItem);
			}
		}

		void DeleteBookmark_OnClicked(object sender, EventArgs e)
		{
			// Only tap-gesture arguments carry the bookmark, as their Parameter; other event
			// arguments are ignored.
			if (e is TappedEventArgs tap)
			{
				if (tap.Parameter is PageInfo)
				{
					ViewModel.OnDeleteBookmarkClicked((PageInfo)tap.Parameter);
				}
			}
		}
	}
}
