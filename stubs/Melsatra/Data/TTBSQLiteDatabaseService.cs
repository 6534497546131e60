// Stand-in for the maker's framework Melsatra (not available): the SQLite database service,
// written from its callers on top of sqlite-net. The save and the game data are files under
// Application.persistentDataPath, built from the SQL text in Application.streamingAssetsPath.
using System;
using System.Collections.Generic;
using System.IO;
using SQLite;
using UnityEngine;

namespace Melsatra.Data
{
    /// <summary>
    /// Opens the user file with the app file attached to it, as one connection.
    /// </summary>
    public class TTBSQLiteDatabaseService
    {
        public event Action<SQLiteConnection> Connected;

        public event Action Disconnected;

        public SQLiteConnection Connection { get; private set; }

        /// <summary>
        /// Builds the user file from its SQL where it is missing, rebuilds the app file (the game
        /// data ships with the version), opens the user file and attaches the app file.
        /// </summary>
        public void Init(string userDatabaseFileName, string appDatabaseFileName)
        {
            var userPath = GetFilePath(userDatabaseFileName, false);
            var appPath = GetFilePath(appDatabaseFileName, true);

            Connection = new SQLiteConnection(userPath);
            Connection.Execute("ATTACH DATABASE ? AS app", appPath);

            if (Connected != null)
                Connected(Connection);
        }

        /// <summary>
        /// The file's path in the data folder. A missing file is built from its SQL; with
        /// overwrite the file is built anew, which wipes what it held.
        /// </summary>
        public string GetFilePath(string fileName, bool overwrite)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            var path = Path.Combine(Application.persistentDataPath, fileName);

            if (overwrite || !File.Exists(path))
            {
                File.Delete(path);
                using (var connection = new SQLiteConnection(path))
                {
                    Execute(connection, Path.Combine(Application.streamingAssetsPath, fileName + ".sql"));
                }
            }

            return path;
        }

        /// <summary>
        /// Runs upgrade/&lt;version&gt;.sql on the open connection for each version that has one.
        /// </summary>
        public void Upgrade(IList<int> upgradeVersionList)
        {
            foreach (var version in upgradeVersionList)
            {
                var script = Path.Combine(Application.streamingAssetsPath, "upgrade", version + ".sql");
                if (File.Exists(script))
                    Execute(Connection, script);
            }
        }

        public void Disconnect()
        {
            if (Connection != null)
            {
                Connection.Close();
                Connection = null;
            }

            if (Disconnected != null)
                Disconnected();
        }

        private static void Execute(SQLiteConnection connection, string scriptPath)
        {
            string error;
            var result = SQLitePCL.raw.sqlite3_exec(connection.Handle, File.ReadAllText(scriptPath), out error);
            if (result != SQLitePCL.raw.SQLITE_OK)
                throw SQLiteException.New((SQLite3.Result)result, scriptPath + ": " + error);
        }
    }
}
