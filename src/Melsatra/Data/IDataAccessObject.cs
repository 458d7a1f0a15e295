using SQLite4Unity3d;

namespace Melsatra.Data
{
    /// <summary>
    /// A row of a [Table] class; Create and Save write it through the open database.
    /// </summary>
    public interface IDataAccessObject
    {
    }

    public static class DataAccessObjectExtensions
    {
        /// <summary>
        /// The connection rows are written to; REDSQLiteDatabaseService sets it when it connects.
        /// Writes stay in one open transaction until ISQLiteDatabaseService.Commit.
        /// </summary>
        public static SQLiteConnection Connection;

        /// <summary>
        /// Inserts the row; an [AutoIncrement] key is set on the object.
        /// </summary>
        public static void Create(this IDataAccessObject row)
        {
            Begin().Insert(row);
        }

        /// <summary>
        /// Writes the changed row over the stored one with the same key.
        /// </summary>
        public static void Save(this IDataAccessObject row)
        {
            Begin().Update(row);
        }

        private static SQLiteConnection Begin()
        {
            if (!Connection.IsInTransaction)
            {
                Connection.BeginTransaction();
            }
            return Connection;
        }
    }
}
