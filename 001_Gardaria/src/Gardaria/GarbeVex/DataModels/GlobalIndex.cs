/*
 * Row of the GlobalIndex table, with Word as the primary key and two extra properties that SQLite
 * ignores.
 */
namespace Gardaria.GarbeVex.DataModels
{
    public class GlobalIndex
    {
        [SQLite.PrimaryKey] 
        public string Word { get; set; }
        public int Id { get; set; }

        [SQLite.Ignore]
        public string StringColor { get { return "#404040"; } }

        [SQLite.Ignore]
        public bool IsFromRecent { get; set; }
    }
}
