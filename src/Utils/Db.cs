/*
 * Stores the program's settings, audit entries, users, saved datasets and their signatures in one
 * SQLite file, through the single instance that GetDb hands out. Each public method builds one SQL
 * statement and passes it to Execute, Scalar or Query. These all go through Run, which opens a new
 * connection for that one statement and binds the arguments by position as @p0, @p1 and so on. The
 * same lock guards creating the instance and running every statement, so statements from different
 * threads run one at a time. Passwords are kept only as a salted SHA-256 hash, and the user reads
 * never select the salt or the hash.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using LanroVel.Consts;
using LanroVel.Models;

namespace LanroVel.Utils
{
    /// <summary>
    /// The program's SQLite file beside the exe; its tables are created on first use.
    /// </summary>
    public class Db
    {
        /// <summary>
        /// The path comes from the assembly's location, not from the working folder, so the
        /// database file is the same whatever folder the program is started from.
        /// </summary>
        public static readonly string FileName = Path.Combine(Path.GetDirectoryName(typeof(Db).Assembly.Location), "LanroVel.db");

        /// <summary>
        /// Every statement uses IF NOT EXISTS, so running the schema on a file that already has the
        /// tables changes nothing; signs refer to their dataset through dataset_id.
        /// </summary>
        private const string Schema = @"
CREATE TABLE IF NOT EXISTS config (key TEXT PRIMARY KEY, value TEXT);
CREATE TABLE IF NOT EXISTS logs (id INTEGER PRIMARY KEY AUTOINCREMENT, created_at TEXT, username TEXT, action TEXT, details TEXT);
CREATE TABLE IF NOT EXISTS users (username TEXT PRIMARY KEY, fullname TEXT, admin INTEGER, locked INTEGER, salt TEXT, password TEXT, password_set_at TEXT);
CREATE TABLE IF NOT EXISTS datasets (id INTEGER PRIMARY KEY AUTOINCREMENT, serial TEXT, model TEXT, first_time TEXT, last_time TEXT, saved_at TEXT, sign_disabled INTEGER, data BLOB);
CREATE TABLE IF NOT EXISTS signs (id INTEGER PRIMARY KEY AUTOINCREMENT, dataset_id INTEGER, username TEXT, fullname TEXT, meaning TEXT, time TEXT);";

        /// <summary>
        /// Guards both the lazy creation in GetDb and every statement in Run.
        /// </summary>
        private static readonly object locker = new object();
        private static Db instance;
        private readonly string connectionString;

        private Db()
        {
            connectionString = "Data Source=" + FileName;
            // This runs while GetDb still holds locker; Run locks it again on the same thread, and
            // C# locks can be re-entered, so this does not deadlock.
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

        /// <summary>
        /// Runs a statement whose values are given as @p0, @p1 ... on a connection of its own.
        /// </summary>
        private T Run<T>(string sql, object[] args, Func<SQLiteCommand, T> run)
        {
            // Only one statement runs at a time, because every connection is opened and disposed
            // inside this lock.
            lock (locker)
            {
                using (var conn = new SQLiteConnection(connectionString))
                using (var cmd = new SQLiteCommand(sql, conn))
                {
                    conn.Open();
                    for (int i = 0; i < args.Length; i++)
                    {
                        // Names follow argument order, so the arguments (key, text) bind as @p0 =
                        // key and @p1 = text; a null argument is stored as SQL NULL.
                        cmd.Parameters.AddWithValue("@p" + i, args[i] ?? DBNull.Value);
                    }
                    // run must finish reading its results here, because the connection is closed
                    // as soon as it returns.
                    return run(cmd);
                }
            }
        }

        /// <summary>
        /// Returns the rows changed.
        /// </summary>
        internal int Execute(string sql, params object[] args)
        {
            return Run(sql, args, cmd => cmd.ExecuteNonQuery());
        }

        /// <summary>
        /// Returns the first column of the first row, or null when the query returns no row.
        /// </summary>
        private object Scalar(string sql, params object[] args)
        {
            return Run(sql, args, cmd => cmd.ExecuteScalar());
        }

        /// <summary>
        /// Calls read once per row.
        /// </summary>
        private List<T> Query<T>(string sql, Func<SQLiteDataReader, T> read, params object[] args)
        {
            return Run(sql, args, cmd =>
            {
                var rows = new List<T>();
                // The reader is read to the end and closed inside Run, while the connection is
                // still open.
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        rows.Add(read(reader));
                    }
                }
                return rows;
            });
        }

        public bool SaveConfig(string key, string text)
        {
            try
            {
                // The key is the primary key, so saving a key that already exists replaces its
                // value; any exception gives false.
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
            // A missing row gives null, and a stored NULL gives DBNull; the "as string" cast turns
            // both into the empty string.
            return Scalar("SELECT value FROM config WHERE key = @p0", key) as string ?? string.Empty;
        }

        /// <summary>
        /// Stores an audit entry under the logged-in user.
        /// </summary>
        public void AddLog(string action, string details)
        {
            // When nobody is logged in, the entry is stored with an empty username.
            Execute("INSERT INTO logs (created_at, username, action, details) VALUES (@p0, @p1, @p2, @p3)",
                DateTime.Now, Public.LoginUser == null ? string.Empty : Public.LoginUser.Username, action, details);
        }

        public List<UserLog> GetLogs()
        {
            // Ordering by the autoincrement id returns the entries in the order they were stored.
            return Query("SELECT created_at, username, action, details FROM logs ORDER BY id",
                r => new UserLog { CreatedAt = r.GetDateTime(0), Username = r.GetString(1), Action = r.GetString(2), Details = r.GetString(3) });
        }

        #region 数据集与签名
        /// <summary>
        /// Stores a dataset (the whole Parameters object); returns its new id, or -1.
        /// </summary>
        public int SaveData(Parameters p)
        {
            try
            {
                DataRowCollection rows = p.RecordDT.Rows;
                // The first and last rows of the record table give first_time and last_time; with
                // no records, both are stored as NULL.
                object first = rows.Count > 0 ? rows[0]["Time"] : null;
                object last = rows.Count > 0 ? rows[rows.Count - 1]["Time"] : null;
                // Both statements run in one command; Scalar returns the result of
                // last_insert_rowid(), which is the new id; signing starts enabled (0).
                return Convert.ToInt32(Scalar("INSERT INTO datasets (serial, model, first_time, last_time, saved_at, sign_disabled, data) VALUES (@p0, @p1, @p2, @p3, @p4, 0, @p5); SELECT last_insert_rowid();",
                    p.SerialNum, p.ModelDesc, first, last, DateTime.Now, p.ToBytes()));
            }
            catch (Exception)
            {
                // Any failure, including serialising the data, gives -1 instead of an exception.
                return -1;
            }
        }

        /// <summary>
        /// The saved datasets that hold records between from and to, of one logger when a serial
        /// number is given: id, serial, model, first_time, last_time, saved_at.
        /// </summary>
        public DataTable QueryData(DateTime from, DateTime to, string serial)
        {
            // Overlap test: a dataset from 10:00 to 12:00 matches a query from 11:00 to 13:00,
            // because 10:00 <= 13:00 and 12:00 >= 11:00. A null or empty serial becomes '', which
            // makes the serial filter true for every row. A dataset with NULL times never matches.
            return Run("SELECT id, serial, model, first_time, last_time, saved_at FROM datasets WHERE first_time <= @p1 AND last_time >= @p0 AND (@p2 = '' OR serial = @p2) ORDER BY first_time",
                new object[] { from, to, serial ?? string.Empty }, cmd =>
                {
                    var table = new DataTable();
                    using (var adapter = new SQLiteDataAdapter(cmd))
                    {
                        // The adapter fills the table inside Run, so the connection is still open.
                        adapter.Fill(table);
                    }
                    return table;
                });
        }

        public List<string> GetDataSerials()
        {
            return Query("SELECT DISTINCT serial FROM datasets ORDER BY serial", r => r.GetString(0));
        }

        public Parameters GetData(int id)
        {
            // id is the primary key, so the query returns at most one row; the blob is turned back
            // into a Parameters object, and an unknown id gives null.
            List<Parameters> data = Query("SELECT data FROM datasets WHERE id = @p0", r => Parameters.FromBytes((byte[])r[0]), id);
            return data.Count > 0 ? data[0] : null;
        }

        /// <summary>
        /// False when the dataset is unknown or its signing was disabled.
        /// </summary>
        public bool CanParametersSign(int id)
        {
            // An unknown id and a dataset whose signing is disabled both count 0, so both give
            // false.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM datasets WHERE id = @p0 AND sign_disabled = 0", id)) > 0;
        }

        public bool DisableParametersSign(int id)
        {
            // Nothing in this class sets sign_disabled back to 0.
            return Execute("UPDATE datasets SET sign_disabled = 1 WHERE id = @p0", id) > 0;
        }

        public bool AddSignInfo(int id, SignInfo sign)
        {
            return Execute("INSERT INTO signs (dataset_id, username, fullname, meaning, time) VALUES (@p0, @p1, @p2, @p3, @p4)",
                id, sign.Username, sign.Fullname, sign.Meaning, sign.Time) > 0;
        }

        /// <summary>
        /// The signatures of a dataset, numbered from 1 in the order they were made.
        /// </summary>
        public List<SignInfo> GetAllSignInfos(int id)
        {
            // Ordering by id keeps the signatures in the order they were added.
            List<SignInfo> signs = Query("SELECT username, fullname, meaning, time FROM signs WHERE dataset_id = @p0 ORDER BY id",
                r => new SignInfo { Username = r.GetString(0), Fullname = r.GetString(1), Meaning = r.GetString(2), Time = r.GetDateTime(3) }, id);
            for (int i = 0; i < signs.Count; i++)
            {
                // Index is not stored; it is the position in the list, so three signatures are
                // numbered 1, 2 and 3.
                signs[i].Index = i + 1;
            }
            return signs;
        }
        #endregion

        #region 用户
        /// <summary>
        /// The salt text is put before the password, hashed as UTF-8 with SHA-256, and returned as
        /// Base64; the 32-byte hash becomes 44 characters.
        /// </summary>
        private static string Hash(string salt, string password)
        {
            using (var sha = SHA256.Create())
            {
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(salt + password)));
            }
        }

        /// <summary>
        /// The column order matches the indexes that ReadUser reads; salt and password are never
        /// selected, so a User object carries no hash.
        /// </summary>
        private const string SelectUsers = "SELECT username, fullname, admin, locked, password_set_at FROM users";

        private static User ReadUser(SQLiteDataReader r)
        {
            return new User
            {
                Username = r.GetString(0),
                Fullname = r.GetString(1),
                Administrator = r.GetInt32(2) == 1,
                Locked = r.GetInt32(3) == 1,
                PasswordSetAt = DateTime.Parse(r.GetString(4)),
            };
        }

        public bool AddUser(User user, string password)
        {
            // An existing username makes this return false before anything is inserted.
            if (GetUser(user.Username) != null) return false;
            // Each user gets a new 32-hex-digit salt, so the same password gives different hashes
            // for different users.
            string salt = Guid.NewGuid().ToString("N");
            // New users always start unlocked, and the password expiry counts from the moment the
            // user is created.
            return Execute("INSERT INTO users (username, fullname, admin, locked, salt, password, password_set_at) VALUES (@p0, @p1, @p2, 0, @p3, @p4, @p5)",
                user.Username, user.Fullname, user.Administrator ? 1 : 0, salt, Hash(salt, password), DateTime.Now.ToString("o")) > 0;
        }

        /// <summary>
        /// Updates the full name and type, and the password when one is given.
        /// </summary>
        public bool UpdateUser(User user, string password)
        {
            // The result is false when no row has this username.
            bool done = Execute("UPDATE users SET fullname = @p1, admin = @p2 WHERE username = @p0",
                user.Username, user.Fullname, user.Administrator ? 1 : 0) > 0;
            // An empty or null password leaves the old one in place; thanks to short-circuit
            // evaluation, the password is reset only when the update found the user.
            return done && (string.IsNullOrEmpty(password) || ResetUserPassword(user.Username, password));
        }

        public bool ResetUserPassword(string username, string password)
        {
            // A new salt on every reset means the old hash can never be reused.
            string salt = Guid.NewGuid().ToString("N");
            // Setting password_set_at to now restarts the expiry count.
            return Execute("UPDATE users SET salt = @p1, password = @p2, password_set_at = @p3 WHERE username = @p0",
                username, salt, Hash(salt, password), DateTime.Now.ToString("o")) > 0;
        }

        public User GetUser(string username)
        {
            List<User> users = Query(SelectUsers + " WHERE username = @p0", ReadUser, username);
            return users.Count > 0 ? users[0] : null;
        }

        public List<User> GetAllUsers()
        {
            return Query(SelectUsers + " ORDER BY username", ReadUser);
        }

        public bool LockUser(string username)
        {
            // Returns false for an unknown username.
            return Execute("UPDATE users SET locked = 1 WHERE username = @p0", username) > 0;
        }

        public bool UnlockUser(string username)
        {
            return Execute("UPDATE users SET locked = 0 WHERE username = @p0", username) > 0;
        }

        public bool CheckPassword(string username, string password)
        {
            // The hash is computed again with the salt stored for that user; the locked flag is
            // not looked at here.
            List<bool> matches = Query("SELECT salt, password FROM users WHERE username = @p0",
                r => r.GetString(1) == Hash(r.GetString(0), password), username);
            // An unknown username gives an empty list, and so false.
            return matches.Count > 0 && matches[0];
        }
        #endregion
    }
}
