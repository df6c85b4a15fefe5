/*
 * Keeps a newest-first list of the application's bookmarks for a bookmarks page and removes one or
 * all of them on request. The constructor fills the list and sets up the clear-all command, and
 * UpdateBookmarkList rebuilds the list from ApplicationInstance.Bookmarks. Each removal first asks
 * the user through Page.DisplayAlert, so Page must be set before either path runs. The stored
 * bookmarks are then changed and saved to file before the shown list changes.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Input;
using Gardaria.Dictionary.Common;
using Xamarin.Forms;

using Gardaria.Dictionary.Pages;
using Xamarin.Forms.Xaml;

using Gardaria.Dictionary.Localization;

namespace Gardaria.Dictionary.ViewModels
{
    internal class BookmarksPageViewModel : BasePageViewModel
    {
        private PageList _bookmarksList;

        public BookmarksPage Page { get; set; }

        #region Defining Data Objects/Properties
		public ICommand ClearBookmarksCommand { get; protected set; }
        
		public PageList BookmarksList
		{
            get { return _bookmarksList; }
            protected set
            {
                // Skipping equal assignments avoids raising a needless change notification.
                if (_bookmarksList == value)
                {
                    return;
                }
                _bookmarksList = value;
                OnPropertyChanged("BookmarksList");
            }
        }

        public bool IsTranslator
        {
            get
            {
                return false;
            }
        }
        #endregion

        public BookmarksPageViewModel()
        {
            // The list must exist before UpdateBookmarkList, which clears it and then fills it.
            BookmarksList = new PageList("BookmarksList");
            UpdateBookmarkList();

			ClearBookmarksCommand = new Command(async () =>
            {
                bool removeAll = await Page.DisplayAlert(
                    AppResources.BookmarkRemoveAll, AppResources.BookmarkRemoveAllPrompt, AppResources.Yes, AppResources.No);
                if (removeAll)
                {
                    try
                    {
                        // The store is cleared and saved before the shown list is touched. If
                        // either step throws, the shown list stays as it was and the error is only
                        // logged.
                        ApplicationInstance.Bookmarks.Clear();
                        ApplicationInstance.Bookmarks.SaveToFile();

                        BookmarksList.Clear();
                        GoBack();
                    }
                    catch(Exception e)
                    {
                        SimpleLog.Error(e, "Error clearing bookmarks");
                    }
                }
            });
        }

        public void UpdateBookmarkList()
        {
            BookmarksList.Clear();
            // Sorting by Date descending puts the most recent bookmark first. For example, an
            // entry dated the 5th is shown above one dated the 3rd.
            foreach (PageInfo pi in
                    ApplicationInstance.Bookmarks.OrderByDescending(b => b.Date))
            {
                // The list gets new PageInfo objects with the listed fields copied over, not the
                // stored instances themselves.
                BookmarksList.Add(new PageInfo()
                {
                    Word = pi.Word,
                    LangFrom = pi.LangFrom,
                    SearchMode = pi.SearchMode,
                    Date = pi.Date,
                    NeedsCheck = pi.NeedsCheck,
                    Title = pi.Title,
                    Translation = pi.Translation,
                });
            }
        }

        public void OnBookmarkSelected(PageInfo selectedItem)
        {
            SetCurrentPageAndReturn(selectedItem);
        }

        public async void OnDeleteBookmarkClicked(PageInfo bookmark)
        {
            bool delete = await Page.DisplayAlert(
                string.Empty, string.Format(AppResources.BookmarkRemove, bookmark.Title), AppResources.Yes, AppResources.No);
            // A failed remove or save is caught and logged, and the bookmark then stays in the
            // shown list.
            if (delete)
            {
                try
                {
                    ApplicationInstance.Bookmarks.Remove(bookmark);
                    ApplicationInstance.Bookmarks.SaveToFile();

                    BookmarksList.Remove(bookmark);
                    // Removing the last bookmark leaves nothing to show, so the page returns to
                    // the previous one.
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
}
