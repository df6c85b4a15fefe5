/*
 * Reads dictionary data from a SQLite database whose provider comes from DependencyService. Every
 * query opens its own connection, runs under one shared lock and, apart from the last method, runs
 * on a background task. A word lookup goes from a GlobalIndex row to its Id and then to a packed
 * Word row. That row is Base64-decoded, AES-decrypted, decompressed and split on tabs, and the
 * chosen slot is returned as HTML or parsed into acronyms, depending on Utility.IsAcronyms. The
 * other methods serve suggestions, pattern searches, "did you mean" lists and link checks against
 * GlobalIndex, and the constructor throws when Utility.UseDatabase is false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Gardaria.GarbeVex.Common;
using Gardaria.GarbeVex.DataModels;
using Gardaria.GarbeVex.Utils;
using Xamarin.Forms;
using Gardaria.Crypting;


namespace Gardaria.GarbeVex.DB
{
    public class DbContext
    {
        private const string Passw = "PLACEHOLDER_PASSWORD";
        private readonly byte[] Salt =
        {
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
        };

        /// <summary>
        /// Resolved once in the constructor, then asked for a new connection in each query, which
        /// is disposed once that query finishes.
        /// </summary>
        private readonly ISqLite _provider;
        /// <summary>
        /// Serializes all queries across threads; it is held only while a query runs, not while a
        /// connection opens or content is decrypted.
        /// </summary>
        private readonly object _dbLock = new object();
        /// <summary>
        /// Number of entries packed into one Word row: 256 in acronym builds and 64 otherwise.
        /// GetContentByIndex relies on this to map an Id to a row and a slot, so it must match how
        /// the rows were packed.
        /// </summary>
        private int RecordsInPack { get { return Utility.IsAcronyms() ? 256 : 64; } }

        public DbContext()
        {
            if (Utility.UseDatabase)
            {
                _provider = DependencyService.Get<ISqLite>();
            }
            else
            {
                throw new InvalidOperationException("Database can not be used in this build!");
            }
        }

        public async Task<ContentInfo> GetContentByWordAsync(PageInfo page)
        {
            return await GetGeneralContentByWordAsync(page);
        }

        public async Task<ContentInfo > GetGeneralContentByWordAsync(PageInfo page)
        {
            // The query has LIMIT 1, so this list holds at most one entry.
            var result = await GetGlobalIndexByWordAsync(page);
            
            if (result.Count == 0)
            {
                return null;
            }

            var content = result.First();

            // An empty result covers an Id below 1, a missing row, a decode failure and a row that
            // is too short, because GetContentByIndex logs each of these and returns "".
            var htmlOrPackedAcronyms = GetContentByIndex(content.Id);
            if (string.IsNullOrEmpty(htmlOrPackedAcronyms))
            {
                return null;
            }

            // In acronym builds the same slot holds a packed acronym list instead of HTML, so only
            // one of Acronyms and Html gets set.
            if (Utility.IsAcronyms())
                content.Acronyms = GetAcronymsFromPackedString(htmlOrPackedAcronyms);
            else
            {
                content.Html = htmlOrPackedAcronyms;
            }

            return content;
        }

        public List<Acronym> GetAcronymsFromPackedString(string packedString)
        {
            var acronyms = new List<Acronym>();

            var pages = packedString.Split(new[] { "|@" }, StringSplitOptions.None);
            for (var i = 0; i < pages.Length; i++)
            {
                string[] pair = pages[i].Split(new[] { "|#" }, StringSplitOptions.None);
                acronyms.Add(new Acronym()
                {
                    Word = pair[1],
                    Description = pair.Length > 2 ? pair[2] : string.Empty, 
                    Category = Utility.StrToIntDef(pair[0], 0) 
                });
            }

            return acronyms;
        }


        public Task<List<GlobalIndex>> GetSuggestionsAsync(string search, CancellationToken ct)
        {
            return Task.Factory.StartNew(() =>
            {
                // Cancellation is checked before the connection opens, after it opens and again
                // inside the lock, and a cancelled call returns null rather than throwing, so
                // callers must handle a null list. Because ct is also passed to StartNew, a token
                // cancelled before the task starts gives a cancelled task instead.
                if (ct.IsCancellationRequested)
                    return null;
                try
                {
                    // ORDER BY is added only for three or more characters, so a shorter prefix
                    // returns the first 15 matches in whatever order SQLite produces them.
                    bool massMode = search.Length > 2;
                    using (var connection = _provider.GetConnection())
                    {
                        if (ct.IsCancellationRequested)
                            return null;
                        lock (_dbLock)
                        {
                            if(ct.IsCancellationRequested)
                                return null;
                            return connection.Query<GlobalIndex>("SELECT * FROM [GlobalIndex] WHERE Word like ? " + (massMode ? " ORDER BY Word " : "") + " LIMIT 15", search + "%");
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The exception is logged and then thrown again, so the returned task faults.
                    SimpleLog.Error(ex, "Error getting suggestions");
                    throw ex;
                }
            }, ct);
        }

        public Task<List<GlobalIndex>> GetWordsEqualsWithoutDiactriticsAsync(string search)
        {
            return Task.Factory.StartNew(() =>
            {
                using (var connection = _provider.GetConnection())
                {
                    lock (_dbLock)
                    {
                        // Exact match on the WordA column, returning up to 15 rows sorted by Word.
                        return connection.Query<GlobalIndex>("SELECT * FROM [GlobalIndex] WHERE WordA = ? ORDER BY Word LIMIT 15", search);
                    }
                }
            });
        }

        public Task<List<GlobalIndex>> GetDidYouMeanAsync(string word)
        {
            return Task.Factory.StartNew(() =>
            {
                using (var connection = _provider.GetConnection())
                {
                    lock (_dbLock)
                    {
                        // Literal % and _ are escaped so they match themselves, and a trailing %
                        // makes the search a prefix search; for example "a_b" becomes "a\_b%".
                        // Results are sorted shortest first, up to 20.
                        var searchPattern = word.Replace("%", @"\%").Replace("_", @"\_") + "%";
                        return connection.Query<GlobalIndex>("SELECT * FROM [GlobalIndex] WHERE Word LIKE ? ESCAPE '\\' ORDER BY length(Word) LIMIT 20", searchPattern);
                    }
                }
            });
        }

        public Task<List<GlobalIndex>> GetWordsAsync(PageInfo page)
        {
            return Task.Factory.StartNew(() =>
            {
                // Escaping comes before the wildcard step, so % or _ typed by the user stay
                // literal while * and ? become SQL wildcards.
                var word = page.Word.Replace("%", @"\%").Replace("_", @"\_");
                switch (page.SearchMode)
                {
                    case SearchMode.StartWith:
                        word = word + "%";
                        break;
                    case SearchMode.EndWith:
                        word = "%" + word;
                        break;
                    case SearchMode.Contain:
                        word = "%" + word + "%";
                        break;
                    case SearchMode.Wildcard:
                        // A Wildcard search without * or ? falls back to a prefix match; otherwise
                        // "ca*t?" becomes "ca%t_".
                        if (word.IndexOf("*") == -1 && word.IndexOf("?") == -1)
                        {
                            word = word + "%";
                        }
                        else
                        {
                            word = word.Replace("*", "%").Replace("?", "_");
                        }
                        break;
                }

                using (var connection = _provider.GetConnection())
                {
                    lock (_dbLock)
                    {
                        // Any other mode leaves the pattern without wildcards, so LIKE then acts
                        // as an equality test. At most 1000 rows come back, sorted by Word.
                        return connection.Query<GlobalIndex>("SELECT * FROM [GlobalIndex] WHERE Word LIKE ? ESCAPE '\\' ORDER BY Word LIMIT 1000", word);
                    }
                }
            });
        }

        public Task<List<ContentInfo>> GetGlobalIndexByWordAsync(PageInfo page, bool isUnicode = false)
        {
            return Task.Factory.StartNew(() =>
            {
                using (var connection = _provider.GetConnection())
                {
                    lock (_dbLock)
                    {
                        // The subquery finds the row that shares this Id and has IsHeadWord = 1,
                        // and returns its Word as HeadWord. isUnicode switches the match column
                        // from Word to WordA.
                        return connection.Query<ContentInfo>("SELECT Word, Id, \t(SELECT gi2.Word FROM [GlobalIndex] gi2 where gi.Id = gi2.Id AND gi2.IsHeadWord = 1 LIMIT 1) HeadWord FROM [GlobalIndex] gi WHERE " + (isUnicode ? "WordA" : "Word") + " = ? LIMIT 1",
                                                             page.Word);
                    }
                }
            });
        }

        public Task<int> GetWordIndexAsync(string word, bool isUnicode = false)
        {
            return Task.Factory.StartNew(() =>
            {
                using (var connection = _provider.GetConnection())
                {
                    lock (_dbLock)
                    {
                        // Id is read as text so that a missing row gives an empty string, which is
                        // mapped to -1 rather than to a valid-looking number.
                        var rawId = connection.ExecuteScalar<string>("SELECT cast(Id as varchar) FROM [GlobalIndex] WHERE " + (isUnicode ? "WordA" : "Word") + " = ? LIMIT 1", word);
                        return string.IsNullOrEmpty(rawId) ? -1 : int.Parse(rawId);
                    }
                }
            });
        }

        /// <summary>
        /// Преобразует Id в Слово.
        /// </summary>
        public Task<string> GetWordByIndexAsync(int index)
        {
            // Several GlobalIndex rows can share an Id, as the head-word subquery above shows, so
            // LIMIT 1 returns any one of them and not necessarily the head word.
            return Task.Factory.StartNew(() =>
            {
                using (var connection = _provider.GetConnection())
                {
                    lock (_dbLock)
                    {
                        return connection.ExecuteScalar<string>("SELECT Word FROM [GlobalIndex] WHERE Id = ? LIMIT 1", index);
                    }
                }
            });
        }

        /// <summary>
        /// Returns the packed slot for an Id, or "" when index is below 1 or any step fails; every
        /// failure is logged and none is thrown.
        /// </summary>
        private string GetContentByIndex(int index)
        {
            var fullTxt = "";
            if (index < 1)
                return fullTxt;

            try
            {
                var dbRow = -1;
                var txtOffset = -1;
                
                      
                // Maps a 1-based Id to row ceil(index / RecordsInPack) and slot (index - 1) mod
                // RecordsInPack. With 64 per row: 10 gives row 1, slot 9; 64 gives row 1, slot 63;
                // 128 gives row 2, slot 63; 130 gives 2.03 rounded up to row 3, slot 130 % 64 - 1
                // = 1.
                if (index >= RecordsInPack)
                {
                    var rem = (double)index / RecordsInPack;

                    if (rem % 1 == 0)
                    {
                        dbRow = (int)rem;
                        txtOffset = RecordsInPack - 1;
                    }
                    else
                    {
                        dbRow = (int)Math.Ceiling(rem);
                        txtOffset = (index % RecordsInPack - 1);
                    }
                }
                else
                {
                    dbRow = 1;
                    txtOffset = index - 1;
                }

                string words;
                using (var connection = _provider.GetConnection())
                {
                    lock (_dbLock)
                    {
                        // First() throws when no row has this rowid, and the catch below turns
                        // that into "".
                        words = connection.Query<Word>("SELECT Txt FROM [Word] WHERE rowid = ? LIMIT 1", dbRow).First().Txt;
                    }
                }

                // Each row is stored as Base64 text; it is decrypted with the fixed password and
                // salt, decompressed, and then split on tabs into its packed entries.
                var decryptedContent = Cryptor.DecryptAes(System.Convert.FromBase64String(words), Passw, Salt);
                var wordsArray = Compressor.DecompressString(decryptedContent).Split(new[] {"\t"},
                    StringSplitOptions.None);
                // Guards against a row that holds fewer entries than the computed slot.
                if (wordsArray.Length <= txtOffset)
                {
                    SimpleLog.Error("Error getting offline page content. Words.Length <= offset");
                    return fullTxt;
                }
                fullTxt = wordsArray[txtOffset];

            }
            catch (Exception e)
            {
                SimpleLog.Error(e, "Error GetContentByIndex");
            }

            return fullTxt;
        }

        public Task<string> GetCheckedLinksResultAsync(string linksString, CancellationToken ct)
        {
            return Task.Factory.StartNew(() =>
            {
                if(ct.IsCancellationRequested)
                    return null;

                // Links arrive joined by "|##|". Each one is reduced to a word with
                // Utility.GetWordFromUrl and gets its own COUNT subquery and parameter, so
                // placeholders and parameters stay equal in number.
                var links = linksString.Split(new[] {"|##|"}, StringSplitOptions.None);
                var textToFind = new List<string>();
                var param = new string[links.Length];

                for (var i = 0; i < links.Length; i++)
                {
                    var word = Utility.GetWordFromUrl(links[i]);
                    param[i] = word;
                    textToFind.Add("SELECT COUNT(*) AS Cnt FROM [GlobalIndex] WHERE Word = ?");
                }

                var sql = string.Join(" UNION ALL ", textToFind.ToArray());
                // Combines the per-link counts into one string with GROUP_CONCAT, which separates
                // values with commas; for example, two links where only the first word exists give
                // "1,0".
                sql = "SELECT GROUP_CONCAT(Cnt) FROM ( " + sql + " ) ";

                if (ct.IsCancellationRequested)
                    return null;

                using (var connection = _provider.GetConnection())
                {
                    lock (_dbLock)
                    {
                        if (ct.IsCancellationRequested)
                            return null;

                        // Passes the whole array as the parameters, one for each ? in the UNION
                        // ALL query.
                        return connection.ExecuteScalar<string>(sql, param);
                    }
                }
            }, ct);
        }

        /// <summary>
        /// Runs on the calling thread rather than on a task. It returns the Tabs value of the first
        /// row whose Word equals page.Word; SQLite treats the lower-case column name the same as
        /// Word.
        /// </summary>
        public int GetWordTabsForBusinessDictionary(PageInfo page)
        {
            using (var connection = _provider.GetConnection())
            {
                lock (_dbLock)
                {
                    return connection.ExecuteScalar<int>("SELECT Tabs FROM [GlobalIndex] WHERE word = ? LIMIT 1", page.Word);
                }
            }
        }
    }
}
