/*
 * Backs the bookmarks page with an observable list of the application's bookmarks, newest first,
 * and lets the user open one, delete one, or clear them all. Each delete asks for confirmation
 * through Page, changes ApplicationInstance.Bookmarks, saves it to file and then updates the
 * displayed list, so Page must be set before either delete runs.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Dictionary.Localization;
using Gardaria.GarbeVex.Common;
using Gardaria.GarbeVex.Pages;
using Xamarin.Forms;

namespace Gardaria.GarbeVex.ViewModels;

internal class BookmarksPageViewModel : BasePageViewModel
{
	private PageList _bookmarksList;

	public BookmarksPage Page { get; set; }

	public ICommand ClearBookmarksCommand { get; protected set; }

	public PageList BookmarksList
	{
		get
		{
			return _bookmarksList;
		}
		protected set
		{
			if (_bookmarksList != value)
			{
				_bookmarksList = value;
				// Change notification is raised only when a different list instance is assigned.
				OnPropertyChanged("BookmarksList");
			}
		}
	}

	public BookmarksPageViewModel()
	{
		// The list must exist before UpdateBookmarkList, which clears it and then refills it.
		BookmarksList = new PageList("BookmarksList");
		UpdateBookmarkList();
		ClearBookmarksCommand = new Command(async () =>
		{
			if (await Page.DisplayAlert(AppResources.BookmarkRemoveAll, AppResources.BookmarkRemoveAllPrompt, AppResources.Yes, AppResources.No))
			{
				try
				{
					ApplicationInstance.Bookmarks.Clear();
					ApplicationInstance.Bookmarks.SaveToFile();
					BookmarksList.Clear();
					// Leaves the page because nothing is left to show.
					GoBack();
				}
				catch (Exception e)
				{
					SimpleLog.Error(e, "Error clearing bookmarks");
				}
			}
		});
	}

	public void UpdateBookmarkList()
	{
		BookmarksList.Clear();
		foreach (PageInfo bookmark in from b in ApplicationInstance.Bookmarks
			orderby b.Date descending
			select b)
		{
			// Adds new copies, so items in BookmarksList are separate instances from those stored
			// in ApplicationInstance.Bookmarks.
			BookmarksList.Add(new PageInfo
			{
				Word = bookmark.Word,
				SearchMode = bookmark.SearchMode,
				Date = bookmark.Date,
				NeedsCheck = bookmark.NeedsCheck,
				Title = bookmark.Title
			});
		}
	}

	public void OnBookmarkSelected(PageInfo selectedItem)
	{
		SetCurrentPageAndReturn(selectedItem);
	}

	public async void OnDeleteBookmarkClicked(PageInfo bookmark)
	{
		if (await Page.DisplayAlert(string.Empty, string.Format(AppResources.BookmarkRemove, bookmark.Title), AppResources.Yes, AppResources.No))
		{
			try
			{
				ApplicationInstance.Bookmarks.RemoveItemByPageInfo(bookmark);
				ApplicationInstance.Bookmarks.SaveToFile();
				BookmarksList.Remove(bookmark);
				// Leaves the page once the last bookmark has been removed.
				if (BookmarksList.Count == 0)
				{
					GoBack();
				}
			}
			catch (Exception e)
			{
				SimpleLog.Error(e, "Error clearing bookmarks");
			}
		}
	}
}
