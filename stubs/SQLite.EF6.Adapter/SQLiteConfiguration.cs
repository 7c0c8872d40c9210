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
            SetProviderFactory("System.Data.SQLite", SQLiteFactory.Instance);
            SetProviderServices("System.Data.SQLite", (DbProviderServices)new SQLiteProviderFactory().GetService(typeof(DbProviderServices)));
        }
    }

    // CHARINDEX(needle, haystack [, start]): 1-based position, 0 when absent (the provider's SQL for Contains, StartsWith, IndexOf).
    [SQLiteFunction(Name = "CHARINDEX", Arguments = -1, FuncType = FunctionType.Scalar)]
    public class CharIndex : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            if (args[0] == null || args[0] is System.DBNull || args[1] == null || args[1] is System.DBNull)
                return null;
            var start = args.Length > 2 ? System.Math.Max(System.Convert.ToInt32(args[2]) - 1, 0) : 0;
            var haystack = args[1].ToString();
            return start > haystack.Length ? 0 : haystack.IndexOf(args[0].ToString(), start, System.StringComparison.Ordinal) + 1;
        }
    }
}
