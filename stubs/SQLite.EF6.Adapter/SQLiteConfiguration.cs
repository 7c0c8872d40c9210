// Stand-in for SQL Server: joins System.Data.SQLite 2.0.4 and System.Data.SQLite.EF6 1.0.115.5
// for Entity Framework 6 (the mismatches that the build patch does not mend are mended here).
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.SQLite;
using System.Data.SQLite.EF6;

namespace SQLite.EF6.Adapter
{
    public class SQLiteConfiguration : DbConfiguration
    {
        public SQLiteConfiguration()
        {
            SQLiteFunction.RegisterFunction(typeof(CharIndex));
            SQLiteConnection.Changed += TurnOnForeignKeys;
            SetProviderFactory("System.Data.SQLite", SQLiteFactory.Instance);
            SetProviderServices("System.Data.SQLite", (DbProviderServices)new SQLiteProviderFactory().GetService(typeof(DbProviderServices)));
        }

        // System.Data.SQLite 2.0.4 takes foreign keys to be on from the start, as in its own e_sqlite3, and never
        // turns them on; Debian's libsqlite3 starts with them off. A connection whose string asks for them gets them.
        private static void TurnOnForeignKeys(object sender, ConnectionEventArgs e)
        {
            var connection = (SQLiteConnection)sender;
            if (e.EventType == SQLiteConnectionEventType.Opened && new SQLiteConnectionStringBuilder(connection.ConnectionString).ForeignKeys)
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = "PRAGMA foreign_keys = ON";
                    command.ExecuteNonQuery();
                }
        }
    }

    // CHARINDEX(needle, haystack [, start]): 1-based position, 0 when absent, ignoring case as SQL Server's default
    // collation does (the provider's SQL for Contains, StartsWith, IndexOf).
    [SQLiteFunction(Name = "CHARINDEX", Arguments = -1, FuncType = FunctionType.Scalar)]
    public class CharIndex : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            if (args[0] == null || args[0] is System.DBNull || args[1] == null || args[1] is System.DBNull)
                return null;
            var start = args.Length > 2 ? System.Math.Max(System.Convert.ToInt32(args[2]) - 1, 0) : 0;
            var haystack = args[1].ToString();
            // An empty needle gives start + 1 here (1 with no start), where SQL Server's CHARINDEX
            // gives 0.
            return start > haystack.Length ? 0 : haystack.IndexOf(args[0].ToString(), start, System.StringComparison.OrdinalIgnoreCase) + 1;
        }
    }
}
