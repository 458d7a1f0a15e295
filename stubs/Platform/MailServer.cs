// Stand-in for the game's mail server (one mailbox per user and game): the mailbox is the text file
// mailbox.txt in Application.persistentDataPath, one mail a line: "<mail id> <reward type> <value>", e.g. "1 gem 50"
// or "2 deco 103" (types: gem, char, deco, struc). No file means no mail; a removed mail's line is deleted.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Melsatra.MailService
{
    public class MailServer
    {
        public static string MailboxPath
        {
            get { return Path.Combine(Application.persistentDataPath, "mailbox.txt"); }
        }

        public MailServer(string userId, string gameCode)
        {
            Debug.Log("Mail server stand-in: " + gameCode + " mailbox of " + userId);
        }

        public List<MailInfo> GetMails()
        {
            List<MailInfo> mails = new List<MailInfo>();
            if (!File.Exists(MailboxPath))
                return mails;
            foreach (string line in File.ReadAllLines(MailboxPath))
            {
                string[] parts = line.Split((char[])null, System.StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 3)
                    mails.Add(new MailInfo { MailId = int.Parse(parts[0]), RewardType = parts[1], RewardValue = long.Parse(parts[2]) });
            }
            return mails;
        }

        public void RemoveMail(int mailId)
        {
            if (!File.Exists(MailboxPath))
                return;
            File.WriteAllLines(MailboxPath, File.ReadAllLines(MailboxPath)
                .Where(line => line.Split((char[])null, System.StringSplitOptions.RemoveEmptyEntries).FirstOrDefault() != mailId.ToString()));
        }
    }
}
