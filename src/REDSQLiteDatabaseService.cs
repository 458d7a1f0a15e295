using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Melsatra;
using Melsatra.Data;
using RED.Models;
using SQLite4Unity3d;

/// <summary>
/// One connection on the player's file (main) with the game's content file attached, so
/// Table&lt;T&gt;() reads content and user tables alike. The content file is built from the script
/// embedded as "app.sql".
/// </summary>
public class REDSQLiteDatabaseService : ISQLiteDatabaseService
{
	private string _userFileName;
	private string _appFileName;

	public event Action Connected;

	public SQLiteConnection Connection { get; private set; }

	public bool IsConnected
	{
		get { return Connection != null; }
	}

	/// <summary>
	/// May be called again after Disconnect; raises Connected every time.
	/// </summary>
	public void Init(string userFileName, string appFileName)
	{
		_userFileName = userFileName;
		_appFileName = appFileName;
		Connect();
		if (Connected != null)
		{
			Connected();
		}
	}

	public void Connect()
	{
		if (!File.Exists(Common.GetFilePath(_appFileName)))
		{
			BuildContent();
		}
		Connection = new SQLiteConnection(Common.GetFilePath(_userFileName));
		AttachContent();
		DataAccessObjectExtensions.Connection = Connection;
	}

	public void Disconnect()
	{
		Commit();
		Connection.Close();
		Connection = null;
		DataAccessObjectExtensions.Connection = null;
	}

	public void Commit()
	{
		Connection.Commit();
	}

	/// <summary>
	/// Rebuilds the content when the game's version differs from the previous one (an empty list
	/// on a first install), then creates or migrates the player's tables, whose rows are kept.
	/// </summary>
	public void Upgrade(IList<int> previousVersion)
	{
		if (!previousVersion.SequenceEqual(ApplicationDetails.GetApplicationVersion(ApplicationDetails.CurrentDetails.ApplicationVersion)))
		{
			Commit();
			Connection.Execute("DETACH DATABASE app");
			BuildContent();
			AttachContent();
		}
		Connection.CreateTable<UserData>();
		Connection.CreateTable<UserStat>();
		Connection.CreateTable<UserCharacter>();
		Connection.CreateTable<UserDecoration>();
		Connection.CreateTable<UserStructure>();
		Connection.CreateTable<UserAchievement>();
		Connection.CreateTable<UserIapStore>();
	}

	private void AttachContent()
	{
		Connection.Execute("ATTACH DATABASE ? AS app", Common.GetFilePath(_appFileName));
	}

	private void BuildContent()
	{
		string path = Common.GetFilePath(_appFileName);
		File.Delete(path);
		string script;
		using (var reader = new StreamReader(typeof(REDSQLiteDatabaseService).Assembly.GetManifestResourceStream("app.sql")))
		{
			script = reader.ReadToEnd();
		}
		using (var content = new SQLiteConnection(path))
		{
			string error;
			content.BeginTransaction();
			if (SQLitePCL.raw.sqlite3_exec(content.Handle, script, out error) != SQLitePCL.raw.SQLITE_OK)
			{
				throw new InvalidDataException("app.sql: " + error);
			}
			content.Commit();
		}
	}
}
