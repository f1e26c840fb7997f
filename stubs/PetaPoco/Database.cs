// Stand-in for PetaPoco's Database class (the micro-ORM; no registry here serves it). It holds
// only the members that Login/DataStore.cs and its callers use, written from those callers and
// doing the real work over ADO.NET. Conventions: a POCO maps to the table named after its class,
// its key column is "id", and each public property with a setter is a column. A key left at 0 on
// Insert is filled by the database (autoincrement) and written back; a key already set is stored
// as given. In SQL, @0, @1 ... take the arguments by position and @name takes the property or
// field of that name from the first argument that has one.
namespace PetaPoco
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Data;
    using System.Data.Common;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Text.RegularExpressions;
    using System.Threading;

    public class Database
    {
        private static readonly Regex ParamPattern = new Regex(@"(?<!@)@\w+", RegexOptions.Compiled);
        protected DbProviderFactory _factory;
        protected string _paramPrefix = "@";
        private readonly string connectionString;
        // Each thread has its own connection, so crawl threads and the UI never share one.
        private readonly ThreadLocal<IDbConnection> sharedConnection = new ThreadLocal<IDbConnection>();
        private readonly ThreadLocal<int> sharedConnectionDepth = new ThreadLocal<int>();

        /// <summary>
        /// c names a connection string in the application's configuration file.
        /// </summary>
        public Database(string c)
            : this(ConfigurationManager.ConnectionStrings[c].ConnectionString, ConfigurationManager.ConnectionStrings[c].ProviderName)
        {
        }

        public Database(string c, string m)
            : this(c, DbProviderFactories.GetFactory(m))
        {
        }

        public Database(string c, DbProviderFactory m)
        {
            connectionString = c;
            _factory = m;
            Provider = new DatabaseProvider();
        }

        public DatabaseProvider Provider { get; private set; }

        public IDbConnection Connection
        {
            get { return sharedConnection.Value; }
        }

        /// <summary>
        /// Opens the connection on the first call; nested calls share it until the matching
        /// CloseSharedConnection.
        /// </summary>
        public void OpenSharedConnection()
        {
            if (sharedConnectionDepth.Value == 0)
            {
                IDbConnection connection = _factory.CreateConnection();
                connection.ConnectionString = connectionString;
                connection.Open();
                sharedConnection.Value = connection;
            }
            sharedConnectionDepth.Value++;
        }

        public void CloseSharedConnection()
        {
            if (sharedConnectionDepth.Value > 0 && --sharedConnectionDepth.Value == 0)
            {
                sharedConnection.Value.Dispose();
                sharedConnection.Value = null;
            }
        }

        /// <summary>
        /// Binds args to the command's parameters; the SQL's @N and @name markers become numbered
        /// parameters in the order they appear.
        /// </summary>
        public IDbCommand CreateCommand(IDbConnection connection, string sql, params object[] args)
        {
            IDbCommand cmd = connection.CreateCommand();
            cmd.CommandText = ParamPattern.Replace(sql, match =>
            {
                AddParam(cmd, ArgumentFor(match.Value.Substring(1), args), null);
                return _paramPrefix + (cmd.Parameters.Count - 1).ToString(CultureInfo.InvariantCulture);
            });
            return cmd;
        }

        private static object ArgumentFor(string name, object[] args)
        {
            int index;
            if (int.TryParse(name, NumberStyles.None, CultureInfo.InvariantCulture, out index))
            {
                if (index >= args.Length)
                {
                    throw new ArgumentOutOfRangeException(name, "The SQL names parameter @" + name + " but only " + args.Length + " arguments were given.");
                }
                return args[index];
            }
            foreach (object arg in args)
            {
                if (arg == null)
                {
                    continue;
                }
                PropertyInfo property = arg.GetType().GetProperty(name);
                if (property != null)
                {
                    return property.GetValue(arg, null);
                }
                FieldInfo field = arg.GetType().GetField(name);
                if (field != null)
                {
                    return field.GetValue(arg);
                }
            }
            throw new ArgumentException("The SQL names parameter @" + name + " but no argument has a property of that name.");
        }

        /// <summary>
        /// Adds value as the next numbered parameter (prefix0, prefix1, ...). pi, when given, is the
        /// property the value came from.
        /// </summary>
        public void AddParam(IDbCommand cmd, object value, PropertyInfo pi)
        {
            IDbDataParameter parameter = cmd.CreateParameter();
            parameter.ParameterName = _paramPrefix + cmd.Parameters.Count.ToString(CultureInfo.InvariantCulture);
            parameter.Value = value ?? DBNull.Value;
            cmd.Parameters.Add(parameter);
        }

        public void DoPreExecute(IDbCommand cmd)
        {
            OnExecutingCommand(cmd);
        }

        public virtual void OnExecutingCommand(IDbCommand cmd)
        {
        }

        public virtual void OnExecutedCommand(IDbCommand cmd)
        {
        }

        /// <summary>
        /// Called with every failure; returning true rethrows it.
        /// </summary>
        public virtual bool OnException(Exception x)
        {
            return true;
        }

        public int Execute(string sql, params object[] args)
        {
            return Run(sql, args, cmd => cmd.ExecuteNonQuery());
        }

        public T ExecuteScalar<T>(string sql, params object[] args)
        {
            return (T)ConvertValue(Run(sql, args, cmd => cmd.ExecuteScalar()), typeof(T));
        }

        public List<T> Fetch<T>(string sql, params object[] args)
        {
            return Run(sql, args, cmd =>
            {
                var result = new List<T>();
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        result.Add(Map<T>(reader));
                    }
                }
                return result;
            });
        }

        /// <summary>
        /// Reads every row before returning, so no reader stays open while the caller writes.
        /// </summary>
        public IEnumerable<T> Query<T>(string sql, params object[] args)
        {
            return Fetch<T>(sql, args);
        }

        /// <summary>
        /// page counts from 1. The total comes from counting the rows of sql itself.
        /// </summary>
        public Utilities2.PagedResult<T> Page<T>(long page, long itemsPerPage, string sql, params object[] args)
        {
            sql = sql.Trim().TrimEnd(';');
            long total = ExecuteScalar<long>("SELECT COUNT(*) FROM (" + sql + ")", args);
            object[] pageArgs = args.Concat(new object[] { itemsPerPage, (page - 1) * itemsPerPage }).ToArray();
            string pageSql = string.Format(CultureInfo.InvariantCulture, "{0} LIMIT @{1} OFFSET @{2}", sql, args.Length, args.Length + 1);
            return new Utilities2.PagedResult<T>(page, total, Fetch<T>(pageSql, pageArgs));
        }

        /// <summary>
        /// Returns the key of the new row.
        /// </summary>
        public object Insert(object poco)
        {
            PropertyInfo key = KeyOf(poco.GetType());
            bool autoIncrement = Equals(key.GetValue(poco, null), ConvertValue(0, key.PropertyType));
            List<PropertyInfo> columns = ColumnsOf(poco.GetType()).Where(p => !(autoIncrement && p == key)).ToList();
            return Run(null, null, cmd =>
            {
                foreach (PropertyInfo column in columns)
                {
                    AddParam(cmd, column.GetValue(poco, null), column);
                }
                cmd.CommandText = string.Format("INSERT INTO {0} ({1}) VALUES ({2})",
                    Provider.EscapeTableName(poco.GetType().Name),
                    string.Join(", ", columns.Select(p => Provider.EscapeSqlIdentifier(p.Name))),
                    string.Join(", ", columns.Select((p, i) => _paramPrefix + i.ToString(CultureInfo.InvariantCulture))));
                if (!autoIncrement)
                {
                    cmd.ExecuteNonQuery();
                    return key.GetValue(poco, null);
                }
                object id = Provider.ExecuteInsert(this, cmd, key.Name);
                key.SetValue(poco, ConvertValue(id, key.PropertyType), null);
                return id;
            });
        }

        /// <summary>
        /// Writes only the named columns of the row whose key is poco's key.
        /// </summary>
        public int Update(object poco, IEnumerable<string> columns)
        {
            PropertyInfo key = KeyOf(poco.GetType());
            List<PropertyInfo> all = ColumnsOf(poco.GetType());
            List<PropertyInfo> named = columns.Select(c => all.First(p => string.Equals(p.Name, c, StringComparison.OrdinalIgnoreCase))).ToList();
            return Run(null, null, cmd =>
            {
                foreach (PropertyInfo column in named)
                {
                    AddParam(cmd, column.GetValue(poco, null), column);
                }
                AddParam(cmd, key.GetValue(poco, null), key);
                cmd.CommandText = string.Format("UPDATE {0} SET {1} WHERE {2} = {3}{4}",
                    Provider.EscapeTableName(poco.GetType().Name),
                    string.Join(", ", named.Select((p, i) => Provider.EscapeSqlIdentifier(p.Name) + " = " + _paramPrefix + i.ToString(CultureInfo.InvariantCulture))),
                    Provider.EscapeSqlIdentifier(key.Name),
                    _paramPrefix,
                    named.Count);
                return cmd.ExecuteNonQuery();
            });
        }

        public int Delete<T>(object primaryKey)
        {
            return Execute(string.Format("DELETE FROM {0} WHERE {1} = @0", Provider.EscapeTableName(typeof(T).Name), Provider.EscapeSqlIdentifier(KeyOf(typeof(T)).Name)), primaryKey);
        }

        /// <summary>
        /// sql is the part after "DELETE FROM table", such as "WHERE biz=@0".
        /// </summary>
        public int Delete<T>(string sql, params object[] args)
        {
            return Execute(string.Format("DELETE FROM {0} {1}", Provider.EscapeTableName(typeof(T).Name), sql), args);
        }

        /// <summary>
        /// Runs work on a command over the shared connection; with sql null the work fills in the
        /// command itself. Failures go to OnException, which decides whether they are rethrown.
        /// </summary>
        private TResult Run<TResult>(string sql, object[] args, Func<IDbCommand, TResult> work)
        {
            try
            {
                OpenSharedConnection();
                try
                {
                    using (IDbCommand cmd = CreateCommand(Connection, sql ?? string.Empty, args ?? new object[0]))
                    {
                        DoPreExecute(cmd);
                        TResult result = work(cmd);
                        OnExecutedCommand(cmd);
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
                return default(TResult);
            }
        }

        private static PropertyInfo KeyOf(Type type)
        {
            return type.GetProperty("id");
        }

        private static List<PropertyInfo> ColumnsOf(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.CanWrite).ToList();
        }

        private static T Map<T>(IDataReader reader)
        {
            T poco = Activator.CreateInstance<T>();
            for (int i = 0; i < reader.FieldCount; i++)
            {
                PropertyInfo property = typeof(T).GetProperty(reader.GetName(i), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (property != null && property.CanWrite && !reader.IsDBNull(i))
                {
                    property.SetValue(poco, ConvertValue(reader.GetValue(i), property.PropertyType), null);
                }
            }
            return poco;
        }

        private static object ConvertValue(object value, Type type)
        {
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null || value is DBNull)
            {
                return target.IsValueType && target == type ? Activator.CreateInstance(type) : null;
            }
            if (target.IsInstanceOfType(value))
            {
                return value;
            }
            if (target.IsEnum)
            {
                return Enum.ToObject(target, Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            if (target == typeof(DateTime) && value is string)
            {
                return DateTime.Parse((string)value, CultureInfo.InvariantCulture);
            }
            return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }
    }
}
