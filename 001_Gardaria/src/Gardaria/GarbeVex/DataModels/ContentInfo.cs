/*
 * Result row mapped to the GlobalIndex table. Html, Description and Acronyms are ignored by SQLite
 * and filled after the query, with Html or Acronyms set by DbContext.GetGeneralContentByWordAsync.
 */
using System.Collections.Generic;

namespace Gardaria.GarbeVex.DataModels
{
    [SQLite.Table("GlobalIndex")]
    public class ContentInfo
    {
        public string Word { get; set; }
        public int Id { get; set; }
        public byte IsHeadWord { get; set; }
        /// <summary>
        /// Filled from the HeadWord subquery alias in DbContext.GetGlobalIndexByWordAsync.
        /// </summary>
        public string HeadWord { get; set; }
        [SQLite.Ignore]
        public string Html { get; set; }
        [SQLite.Ignore]
        public string Description { get; set; }
        [SQLite.Ignore]
        public List<Acronym> Acronyms { get; set; }
        public bool IsOffline { get; set; }
    }
}
