/*
 * Contract for supplying an open SQLite connection to the database layer.
 */
using System.Collections.Generic;

namespace Gardaria.Dictionary.DB
{
    public interface ISqLite
    {
        SQLite.SQLiteConnection GetConnection();
    }
}
