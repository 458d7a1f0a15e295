/*
 * Declares two contracts over SQLite4Unity3d. The first is a database service that exposes its
 * SQLiteConnection and whether it is connected. The second is a unit of work that marks entities
 * new, deleted or dirty before a Commit or Rollback.
 */
using System.Collections.Generic;
using SQLite4Unity3d;

#pragma warning disable 1591

namespace Melsatra.Data
{
    public interface ISQLiteDatabaseService
    {
        bool IsConnected { get; }
        SQLiteConnection Connection { get; }

        void Init(string userFileName, string appFileName);
        void Connect();
        void Disconnect();
        void Commit();
        /// <summary>
        /// Receives the previous version as a list of ints, not a single number.
        /// </summary>
        void Upgrade(IList<int> previousVersion);
    }

    public interface IUnitOfWork
    {
        // This marks an entity as new
        void MarkNew(IDataAccessObject entity);

        // This marks an entity as deleted
        void MarkDeleted(IDataAccessObject entity);
        void MarkDirty(IDataAccessObject entity);
        void Commit();
        void Rollback();
    }
}
