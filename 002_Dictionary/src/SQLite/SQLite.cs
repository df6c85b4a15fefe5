using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading;

#if USE_CSHARP_SQLITE
using Sqlite3 = Community.CsharpSqlite.Sqlite3;
using Sqlite3DatabaseHandle = Community.CsharpSqlite.Sqlite3.sqlite3;
using Sqlite3Statement = Community.CsharpSqlite.Sqlite3.Vdbe;
#elif USE_WP8_NATIVE_SQLITE || USE_SQLITEPCL_RAW
using Sqlite3DatabaseHandle = Sqlite.Database;
using Sqlite3Statement = Sqlite.Statement;
#else
#if USE_SQLITEPCL_RAW
using Sqlite3DatabaseHandle = SQLitePCL.sqlite3;
using Sqlite3Statement = SQLitePCL.sqlite3_stmt;
using Sqlite3 = SQLitePCL.raw;
#else
using Sqlite3DatabaseHandle = System.IntPtr;
using Sqlite3Statement = System.IntPtr;
#endif
#endif


namespace SQLite
{
	public class CreateTablesResult
	{
		public Dictionary<Type, int> Results { get; private set; }

		internal CreateTablesResult ()
		{
			Results = new Dictionary<Type, int> ();
		}
	}

	/// <summary>
	/// Represents an open connection to a SQLite database.
	/// </summary>
	internal class SQLiteConnectionWithLock : SQLiteConnection
	{
		private readonly object _lockPoint = new object();

		public SQLiteConnectionWithLock(SQLiteConnectionString connectionString):base(connectionString.DatabasePath, connectionString.StoreDateTimeAsTicks)
		{
		}

		public IDisposable Lock()
		{
			return new LockWrapper(_lockPoint);
		}

		private class LockWrapper : IDisposable
		{
			private object _lockPoint;

			public LockWrapper(object lockPoint)
			{
				_lockPoint = lockPoint;
				Monitor.Enter(_lockPoint);
			}

			public void Dispose()
			{
				Monitor.Exit(_lockPoint);
			}
		}
	}
}
