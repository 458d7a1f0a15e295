// Stands in for the SQLite4Unity3d plugin: adapts sqlite-net (NuGet sqlite-net-pcl, namespace SQLite) to the plugin's namespace.
// The attributes are aliases, not subclasses: sqlite-net ignores subclassed [Column]/[PrimaryKey]/[AutoIncrement].
global using TableAttribute = SQLite.TableAttribute;
global using ColumnAttribute = SQLite.ColumnAttribute;
global using PrimaryKeyAttribute = SQLite.PrimaryKeyAttribute;
global using AutoIncrementAttribute = SQLite.AutoIncrementAttribute;
global using IgnoreAttribute = SQLite.IgnoreAttribute;

namespace SQLite4Unity3d
{
    public class SQLiteConnection : SQLite.SQLiteConnection
    {
        public SQLiteConnection(string databasePath)
            : base(databasePath, storeDateTimeAsTicks: false) { }
    }
}
