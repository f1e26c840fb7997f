namespace Login
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Text;

    /// <summary>
    /// PetaPoco.Database extended with operations driven by column-to-value dictionaries.
    /// </summary>
    public class DataStore : PetaPoco.Database
    {
        public DataStore(string c) : base(c)
        {
        }
        public DataStore(string c, string m) : base(c, m)
        {
        }
        public DataStore(string c, DbProviderFactory m) : base(c, m)
        {
        }
        /// <summary>
        /// When m is true, returns the provider's insert result for column t. When m is false,
        /// returns null. A failure that OnException does not rethrow also returns null.
        /// </summary>
        public object InsertRecord(string c, bool m, Dictionary<string, object> p, string t = "id")
        {
            try
            {
                OpenSharedConnection();
                try
                {
                    using (IDbCommand idbCommand = CreateCommand(Connection, String.Empty))
                    {
                        List<string> list = new List<string>();
                        List<string> list2 = new List<string>();
                        int num = 0;
                        foreach (KeyValuePair<string, object> current in p)
                        {
                            // Column names are escaped by the provider. Values are bound as
                            // numbered parameters in dictionary order: prefix0, prefix1, and so
                            // on.
                            list.Add(Provider.EscapeSqlIdentifier(current.Key));
                            list2.Add(string.Format("{0}{1}", _paramPrefix, num++));
                            AddParam(idbCommand, current.Value, null);
                        }
                        string text = string.Empty;
                        idbCommand.CommandText = string.Format("INSERT INTO {0} ({1}){2} VALUES ({3})", Provider.EscapeTableName(c), string.Join(", ", list.ToArray()), text, string.Join(", ", list2.ToArray()));
                        if (!m)
                        {
                            DoPreExecute(idbCommand);
                            idbCommand.ExecuteNonQuery();
                            OnExecutedCommand(idbCommand);
                            return null;
                        }
                        return Provider.ExecuteInsert(this, idbCommand, t);
                    }
                }
                finally
                {
                    CloseSharedConnection();
                }
            }
            catch (Exception ex)
            {
                if (OnException(ex))
                {
                    throw;
                }
                return null;
            }
        }
        public int UpdateRecord(string c, string m, object p, Dictionary<string, object> t)
        {
            try
            {
                OpenSharedConnection();
                try
                {
                    using (IDbCommand idbCommand = CreateCommand(Connection, String.Empty))
                    {
                        StringBuilder stringBuilder = new StringBuilder();
                        int num = 0;
                        foreach (KeyValuePair<string, object> current in t)
                        {
                            // The key column is left out of SET, compared without case. Its value
                            // comes from p. For t={name, age, id} with m="id", this gives "SET
                            // name=p0, age=p1 WHERE id=p2".
                            if (string.Compare(current.Key, m, true) != 0)
                            {
                                if (num > 0)
                                {
                                    stringBuilder.Append(", ");
                                }
                                stringBuilder.AppendFormat("{0} = {1}{2}", Provider.EscapeSqlIdentifier(current.Key), _paramPrefix, num++);
                                AddParam(idbCommand, current.Value, null);
                            }
                        }
                        idbCommand.CommandText = string.Format("UPDATE {0} SET {1} WHERE {2} = {3}{4}", new object[]
                        {
                            Provider.EscapeTableName(c),
                            stringBuilder.ToString(),
                            Provider.EscapeSqlIdentifier(m),
                            _paramPrefix,
                            num++
                        });
                        // Must be added after the SET parameters so that its position matches the
                        // number used in WHERE.
                        AddParam(idbCommand, p, null);
                        DoPreExecute(idbCommand);
                        int result = idbCommand.ExecuteNonQuery();
                        OnExecutedCommand(idbCommand);
                        return result;
                    }
                }
                finally
                {
                    CloseSharedConnection();
                }
            }
            catch (Exception ex)
            {
                if (OnException(ex))
                {
                    throw;
                }
                // -1 marks a handled failure, distinct from 0 rows updated.
                return -1;
            }
        }
        public DataTable QueryTable(string c, params object[] args)
        {
            try
            {
                OpenSharedConnection();
                try
                {
                    using (IDbCommand dbCommand = CreateCommand(Connection, c, args))
                    {
                        using (DbDataAdapter dbDataAdapter = _factory.CreateDataAdapter())
                        {
                            dbDataAdapter.SelectCommand = (DbCommand)dbCommand;
                            DataTable dataTable = new DataTable();
                            // The table is filled completely before the finally block closes the
                            // connection.
                            dbDataAdapter.Fill(dataTable);
                            return dataTable;
                        }
                    }
                }
                finally
                {
                    CloseSharedConnection();
                }
            }
            catch (Exception ex)
            {
                if (OnException(ex))
                {
                    throw;
                }
                // Null marks a handled failure.
                return null;
            }
        }
        public void ForEachRow(Action<IDataReader> c, String m, params object[] args)
        {
            try
            {
                OpenSharedConnection();
                try
                {
                    using (IDbCommand idbCommand = CreateCommand(Connection, m, args))
                    {
                        IDataReader dataReader;
                        try
                        {
                            dataReader = idbCommand.ExecuteReader();
                        }
                        catch (Exception ex)
                        {
                            // Reported, then rethrown so the outer catch decides whether to
                            // propagate.
                            OnException(ex);
                            throw;
                        }
                        using (dataReader)
                        {
                            while (true)
                            {
                                try
                                {
                                    if (!dataReader.Read())
                                    {
                                        break;
                                    }
                                    // The callback runs while the reader is open. It must not keep
                                    // the reader after it returns.
                                    c(dataReader);
                                }
                                catch (Exception ex)
                                {
                                    OnException(ex);
                                    throw;
                                }
                            }
                        }
                    }
                }
                finally
                {
                    CloseSharedConnection();
                }
            }
            catch (Exception ex)
            {
                if (OnException(ex))
                {
                    throw;
                }
            }
        }
        public List<string> GetTableNames()
        {
            var result = new List<String>();
            // The provider is recognized by the factory type name. Any other provider yields an
            // empty list.
            if (_factory.GetType().Name == "SQLiteFactory")
            {
                ForEachRow(delegate(IDataReader rdr)
                {
                    // The cast requires the first column to hold a string.
                    result.Add((string)rdr[0]);
                },
                "SELECT name FROM sqlite_master WHERE type = 'table' AND name NOT like 'sqlite%';");
            }
            else if (_factory.GetType().Name == "SqlConnection")
            {
                ForEachRow(delegate(IDataReader rdr)
                {
                    result.Add((string)rdr[0]);
                },
                "select name from sysobjects where xtype = 'U' AND name NOT like '?_%'");
            }
            else if (_factory.GetType().Name == "MySqlConnection")
            {
                ForEachRow(delegate(IDataReader rdr)
                {
                    result.Add((string)rdr[0]);
                },
                "show tables");
            }
            return result;
        }
    }
}
