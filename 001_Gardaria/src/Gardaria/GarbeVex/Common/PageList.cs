/*
 * Keeps a named, observable list of PageInfo entries and saves it as one string in key-value
 * storage under that name. ReadFromFile splits the stored string on "|||" and parses each piece
 * with PageInfo.FromSettingsString. SaveToFile joins each page's ToSettingString with the same
 * separator and writes the result back. Contains compares words after trimming and lowercasing.
 * RemoveItemByWord compares words exactly. The page-based methods use PageInfo.Equals and can also
 * match titles.
 */
using System;
using System.Collections.Generic;
using static Gardaria.Core.Infrastructure;

namespace Gardaria.GarbeVex.Common
{

    public class PageList : ObservableList<PageInfo>
    {
        /// <summary>
        /// Storage key read by ReadFromFile and written by SaveToFile.
        /// </summary>
        private string _name;

        public PageList(string name)
        {
            _name = name;
        }

        public bool Contains(string word)
        {
            if (Items.Count == 0 || string.IsNullOrWhiteSpace(word))
                return false;

            // Both sides are trimmed and lowercased, so " Cat " in the list matches "cat".
            var cleanWord = word.Trim().ToLower();
            foreach (var f in Items)
            {
                if (f.Word.Trim().ToLower() == cleanWord)
                    return true;
            }

            return false;
        }

        public bool ContainsPage(PageInfo page, bool checkTitle = false)
        {
            if (Items.Count == 0 || page == null)
                return false;

            foreach (var f in Items)
            {
                if (f.Equals(page))
                    return true;

                // With checkTitle, a page also counts as present when the titles match after trim
                // and lowercase, even if Equals fails. An empty title on either side never
                // matches.
                if (checkTitle && !string.IsNullOrEmpty(f.Title) && !string.IsNullOrEmpty(page.Title)
                    && f.Title.Trim().ToLower() == page.Title.Trim().ToLower())
                    return true;
            }

            return false;
        }

        public void RemoveItemByWord(string word)
        {
            PageInfo pInfo = null;

            // Only the first entry whose Word is exactly equal, case and spaces included, is
            // removed.
            foreach (var f in Items)
            {
                if (f.Word == word)
                {
                    pInfo = f;
                    break;
                }
            }

            if (pInfo != null)
            {
                Items.Remove(pInfo);
            }
        }

        public void RemoveItemByPageInfo(PageInfo page)
        {
            PageInfo pInfo = null;

            foreach (var f in Items)
            {
                // Removes the first entry that is equal to the page or has the same trimmed,
                // lowercased non-empty title.
                if (f.Equals(page))
                {
                    pInfo = f;
                    break;
                }
                else
                {
                    if (!string.IsNullOrEmpty(f.Title) && !string.IsNullOrEmpty(page.Title)
                        && f.Title.Trim().ToLower() == page.Title.Trim().ToLower())
                    {
                        pInfo = f;
                        break;
                    }
                }
            }

            if (pInfo != null)
            {
                Items.Remove(pInfo);
            }
        }

        public void ReadFromFile()
        {
            // A missing key yields the empty default, so nothing is loaded.
            var storageValue = Gardaria.Core.Infrastructure.Storage.Get(_name, string.Empty);
            if (string.IsNullOrWhiteSpace(storageValue))
                return;

            var list = new List<PageInfo>();

            // Empty pieces are dropped, so "a||||||b" gives two entries, not three.
            var components = storageValue.Split(new string[] { "|||" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var str in components)
            {
                var page = PageInfo.FromSettingsString(str);
                list.Add(page);
            }

            // Existing items are not cleared first; the parsed pages are added after them.
            AddRange(list);
        }

        public void SaveToFile()
        {
            // Any exception is logged through SimpleLog.Error and not rethrown, so the caller is
            // not told that the save failed.
            try
            {
                var list = new List<string>();
                foreach (var page in Items)
                {
                    list.Add(page.ToSettingString());
                }

                var s = string.Join("|||", list.ToArray());
                Gardaria.Core.Infrastructure.Storage.Put(_name, s);
            }
            catch (Exception ex)
            {
                SimpleLog.Error(ex, "Error saving bookmarks to file");
            }
        }
    }
}
