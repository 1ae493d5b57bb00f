using System;
using System.Data.SQLite;
using System.IO;

namespace LanroVel.Utils
{
    /// <summary>
    /// The program's SQLite file beside the exe; its tables are created on first use.
    /// </summary>
    public class Db
    {
        public static readonly string FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LanroVel.db");

        private const string Schema = @"
CREATE TABLE IF NOT EXISTS config (key TEXT PRIMARY KEY, value TEXT);
CREATE TABLE IF NOT EXISTS logs (id INTEGER PRIMARY KEY AUTOINCREMENT, created_at TEXT, username TEXT, action TEXT, details TEXT);";

        private static readonly object locker = new object();
        private static Db instance;
        private readonly string connectionString;

        private Db()
        {
            connectionString = "Data Source=" + FileName;
            Execute(Schema);
        }

        public static Db GetDb()
        {
            lock (locker)
            {
                if (instance == null)
                {
                    instance = new Db();
                }
                return instance;
            }
        }

        private SQLiteCommand Command(SQLiteConnection conn, string sql, object[] args)
        {
            var cmd = new SQLiteCommand(sql, conn);
            for (int i = 0; i < args.Length; i++)
            {
                cmd.Parameters.AddWithValue("@p" + i, args[i] ?? DBNull.Value);
            }
            return cmd;
        }

        /// <summary>
        /// Runs a statement whose values are given as @p0, @p1 ...; returns the rows changed.
        /// </summary>
        private int Execute(string sql, params object[] args)
        {
            lock (locker)
            {
                using (var conn = new SQLiteConnection(connectionString))
                {
                    conn.Open();
                    using (var cmd = Command(conn, sql, args))
                    {
                        return cmd.ExecuteNonQuery();
                    }
                }
            }
        }

        private object Scalar(string sql, params object[] args)
        {
            lock (locker)
            {
                using (var conn = new SQLiteConnection(connectionString))
                {
                    conn.Open();
                    using (var cmd = Command(conn, sql, args))
                    {
                        return cmd.ExecuteScalar();
                    }
                }
            }
        }

        public bool SaveConfig(string key, string text)
        {
            try
            {
                return Execute("INSERT OR REPLACE INTO config (key, value) VALUES (@p0, @p1)", key, text) > 0;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The stored text of a setting, or an empty string when there is none.
        /// </summary>
        public string ReadConfig(string key)
        {
            return Scalar("SELECT value FROM config WHERE key = @p0", key) as string ?? string.Empty;
        }

        public void AddLog(string action, string details)
        {
            Execute("INSERT INTO logs (created_at, username, action, details) VALUES (@p0, @p1, @p2, @p3)",
                DateTime.Now, string.Empty, action, details);
        }
    }
}
