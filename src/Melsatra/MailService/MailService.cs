/*
 * Keeps one lazily created instance holding a server client and a cached mail list. Init must run
 * before the other methods, since it creates the client and drops the cache. GetMailList goes to
 * the server only when the cache is empty or forceUpdate is set. RemoveMail updates both the
 * server and the cache. Each callback runs before its method returns.
 */
using System;
using System.Collections.Generic;
using SQLite4Unity3d;

namespace Melsatra.MailService
{
    /// <summary>
    /// Client of the game's mail server: keeps the mail list of one user of one game and removes a
    /// mail on the server once it is claimed.
    /// </summary>
    public class MailService : IMailService
    {
        private static MailService _instance;
        public static MailService Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new MailService();
                }
                return _instance;
            }
        }

        private MailServer _server;
        private List<MailInfo> _mailList;

        public void Init(SQLiteConnection connection, string userId, string gameCode, Action<bool> cb)
        {
            _server = new MailServer(userId, gameCode);
            // Dropping the cache makes the next GetMailList fetch for the new user and game.
            _mailList = null;
            if (cb != null)
            {
                cb(true);
            }
        }

        public void GetMailList(Action<List<MailInfo>> cb, bool forceUpdate)
        {
            if (forceUpdate || _mailList == null)
            {
                _mailList = _server.GetMails();
            }
            if (cb != null)
            {
                cb(_mailList);
            }
        }

        public void RemoveMail(int mailId, Action<MailInfo> cb)
        {
            // Needs a list loaded by GetMailList first. An unknown id makes Find return null, but
            // the server call and Remove still run and cb receives null.
            MailInfo mail = _mailList.Find(m => m.MailId == mailId);
            _server.RemoveMail(mailId);
            _mailList.Remove(mail);
            if (cb != null)
            {
                cb(mail);
            }
        }
    }
}
