/*
 * Declares a mail service initialised with an open SQLiteConnection, a user id and a game code.
 * List and remove requests answer through callbacks.
 */
using System.Collections.Generic;
using SQLite4Unity3d;

namespace Melsatra.MailService
{
    public interface IMailService
    {
        void Init(SQLiteConnection connection, string userId, string gameCode, System.Action<bool> cb);
        void GetMailList(System.Action<List<MailInfo>> cb, bool forceUpdate);
        void RemoveMail(int mailId, System.Action<MailInfo> cb);
    }
}
