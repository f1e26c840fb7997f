using System;
using System.Data.SQLite;
using System.IO;
using Login;

namespace Articles
{
    /// <summary>
    /// Where the program keeps its files: the settings folder, the two SQLite files (articles and
    /// accounts in the main one, article bodies in the second) and the export folder.
    /// </summary>
    public static class Database
    {
        /// <summary>
        /// The program's name, put before its window titles and used to find its window.
        /// </summary>
        public static readonly string ApplicationName = typeof(Database).Assembly.GetName().Name;

        /// <summary>
        /// The folder everything below lives in: the program's own folder unless set otherwise.
        /// </summary>
        public static string RootDirectory = AppDomain.CurrentDomain.BaseDirectory;

        private const string GzhTable = "CREATE TABLE IF NOT EXISTS Gzh (id INTEGER PRIMARY KEY AUTOINCREMENT, biz TEXT, account TEXT, logo TEXT, article_num INTEGER NOT NULL DEFAULT 0, cont_num INTEGER NOT NULL DEFAULT 0, top_article_num INTEGER NOT NULL DEFAULT 0, read_num INTEGER NOT NULL DEFAULT 0, lastUpdate DATETIME)";
        private const string ArticleTable = "CREATE TABLE IF NOT EXISTS Article (id INTEGER PRIMARY KEY AUTOINCREMENT, biz TEXT, account TEXT, messageId INTEGER NOT NULL DEFAULT 0, idx INTEGER NOT NULL DEFAULT 0, title TEXT, summary TEXT, content_url TEXT, source_url TEXT, cover TEXT, author TEXT, copyright_stat TEXT, publicTime DATETIME, insertTime DATETIME, location TEXT, comment_id TEXT, read_num INTEGER NOT NULL DEFAULT 0, like_num INTEGER NOT NULL DEFAULT 0, old_like_num INTEGER NOT NULL DEFAULT 0, share_num INTEGER NOT NULL DEFAULT 0, comment_num INTEGER NOT NULL DEFAULT 0, collect_num INTEGER NOT NULL DEFAULT 0, reward_num INTEGER NOT NULL DEFAULT 0, content_crawled BOOLEAN NOT NULL DEFAULT 0, read_crawled BOOLEAN NOT NULL DEFAULT 0)";
        private const string ArticleContentTable = "CREATE TABLE IF NOT EXISTS ArticleContent (id INTEGER PRIMARY KEY, biz TEXT, account TEXT, title TEXT, content TEXT, content_url TEXT, publicTime DATETIME, insertTime DATETIME)";

        /// <summary>
        /// The settings folder, made when missing so that settings load and save before
        /// Initialize has run.
        /// </summary>
        public static string AppDirectory()
        {
            return Directory.CreateDirectory(Path.Combine(RootDirectory, "Data")).FullName;
        }

        /// <summary>
        /// The folder exports are written under.
        /// </summary>
        public static string AuxDatabasePath
        {
            get { return Path.Combine(RootDirectory, "Export"); }
        }

        public static string MainConnectionString()
        {
            return "Data Source=" + Path.Combine(AppDirectory(), "Articles.db");
        }

        public static string LogConnectionString()
        {
            return "Data Source=" + Path.Combine(AppDirectory(), "ArticleContent.db");
        }

        /// <summary>
        /// Makes the folders, both database files and the tables they lack; rows already there
        /// stay.
        /// </summary>
        public static void Initialize()
        {
            Directory.CreateDirectory(AuxDatabasePath);
            DataStore main = new DataStore(MainConnectionString(), SQLiteFactory.Instance);
            main.Execute(GzhTable);
            main.Execute(ArticleTable);
            new DataStore(LogConnectionString(), SQLiteFactory.Instance).Execute(ArticleContentTable);
        }
    }
}
