// Stand-in for PetaPoco's database provider (the part that knows one database's SQL dialect). Only
// SQLite is used here, so this is its dialect alone, with the members Login/DataStore.cs calls.
namespace PetaPoco
{
    using System.Data;

    public class DatabaseProvider
    {
        public string EscapeSqlIdentifier(string sqlIdentifier)
        {
            return "\"" + sqlIdentifier.Replace("\"", "\"\"") + "\"";
        }

        public string EscapeTableName(string tableName)
        {
            return EscapeSqlIdentifier(tableName);
        }

        /// <summary>
        /// Runs the INSERT in cmd and returns the key the database gave the new row.
        /// primaryKeyName is the key column, which SQLite reads as the row id.
        /// </summary>
        public object ExecuteInsert(Database database, IDbCommand cmd, string primaryKeyName)
        {
            cmd.CommandText += ";\nSELECT last_insert_rowid();";
            return cmd.ExecuteScalar();
        }
    }
}
