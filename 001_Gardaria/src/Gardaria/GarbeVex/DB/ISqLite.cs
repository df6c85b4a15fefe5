/*
 * Hands out SQLiteConnection instances through an interface, so each implementation can supply its
 * own.
 */
using SQLite;

namespace Gardaria.GarbeVex.DB
{
    public interface ISqLite
    {
        SQLiteConnection GetConnection();
    }
}
