// Stand-in for the native iCloud key-value/document plugin: the "cloud" is the folder CloudPath beside
// the persistent data folder, so a fresh data folder next to it finds the last upload. Callbacks always come back
// (null or false when there is nothing or the folder cannot be used).
using System;
using System.IO;
using UnityEngine;

namespace Melsatra.iCloudService
{
    public class iCloudService : IiCloudService
    {
        public static string CloudPath
        {
            get { return Path.GetFullPath(Path.Combine(Application.persistentDataPath, "..", "icloud-standin")); }
        }

        private static string BackupFile
        {
            get { return Path.Combine(CloudPath, "backup.bin"); }
        }

        public void Init(object param)
        {
        }

        public void AddDataToCloud(iCloudStoreData icsd, Action<bool> cb)
        {
            bool ok = true;
            try
            {
                Directory.CreateDirectory(CloudPath);
                using (BinaryWriter w = new BinaryWriter(File.Create(BackupFile)))
                {
                    w.Write(icsd.Files.Count);
                    foreach (var file in icsd.Files)
                    {
                        w.Write(file.Key);
                        w.Write(file.Value.Length);
                        w.Write(file.Value);
                    }
                    w.Write(icsd.Attributes.Count);
                    foreach (var att in icsd.Attributes)
                    {
                        w.Write(att.Key);
                        w.Write(att.Value is int);
                        if (att.Value is int)
                            w.Write((int)att.Value);
                        else
                            w.Write((string)att.Value);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("iCloud stand-in: upload failed: " + e.Message);
                ok = false;
            }
            if (cb != null) cb(ok);
        }

        public void GetFileFromCloud(Action<iCloudStoreData> cb)
        {
            iCloudStoreData data = null;
            try
            {
                if (File.Exists(BackupFile))
                {
                    data = new iCloudStoreData();
                    using (BinaryReader r = new BinaryReader(File.OpenRead(BackupFile)))
                    {
                        for (int n = r.ReadInt32(); n > 0; n--)
                        {
                            string key = r.ReadString();
                            data.Files[key] = r.ReadBytes(r.ReadInt32());
                        }
                        for (int n = r.ReadInt32(); n > 0; n--)
                        {
                            string key = r.ReadString();
                            if (r.ReadBoolean())
                                data.AddIntValue(key, r.ReadInt32());
                            else
                                data.AddStringValue(key, r.ReadString());
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("iCloud stand-in: download failed: " + e.Message);
                data = null;
            }
            if (cb != null) cb(data);
        }
    }
}
