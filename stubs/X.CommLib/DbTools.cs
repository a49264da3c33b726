// Stand-in for the maker's X.CommLib (not served anywhere): an SQLite database file and its tables on System.Data.SQLite.
namespace X.CommLib.DbTools
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SQLite;
    using System.Globalization;
    using System.Linq;

    public abstract class SqliteDataManager
    {
        private readonly bool initOnLoad;

        private string connectionString;

        protected SqliteDataManager(bool initOnLoad)
        {
            this.initOnLoad = initOnLoad;
        }

        public void Load(string file, string password)
        {
            var builder = new SQLiteConnectionStringBuilder() { DataSource = file };
            if (password != null)
            {
                builder.Password = password;
            }

            this.connectionString = builder.ToString();
            if (this.initOnLoad)
            {
                this.ExecuteConnection((connection, transaction) =>
                {
                    this.InitDataBase(connection, transaction);
                    return true;
                }, false);
            }
        }

        public T QueryConnection<T>(Func<SQLiteConnection, SQLiteTransaction, T> func, bool readOnly)
        {
            return this.ExecuteConnection(func, readOnly);
        }

        // Runs func in a transaction of its own, committed unless readOnly.
        public T ExecuteConnection<T>(Func<SQLiteConnection, SQLiteTransaction, T> func, bool readOnly)
        {
            using (var connection = new SQLiteConnection(this.connectionString))
            {
                connection.Open();
                using (var transaction = connection.BeginTransaction())
                {
                    T result = func(connection, transaction);
                    if (!readOnly)
                    {
                        transaction.Commit();
                    }

                    return result;
                }
            }
        }

        protected abstract void InitDataBase(SQLiteConnection connection, SQLiteTransaction transaction);
    }

    public class SqliteDbTool
    {
        public DataColumn CreateDataColumn(string name, Type type, object defaultValue, bool? allowDBNull, int? maxLength, bool unique, bool autoIncrement)
        {
            var column = new DataColumn(name, type) { Unique = unique, AutoIncrement = autoIncrement };
            column.DefaultValue = defaultValue ?? DBNull.Value;
            column.AllowDBNull = allowDBNull ?? true;
            return column;
        }

        // Creates the table when it is missing, else adds the columns it lacks.
        public void CreateOrUpdateTable(SQLiteConnection connection, string table, DataColumn[] columns, string[] primaryKeys, SQLiteTransaction transaction)
        {
            var existing = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            using (var command = new SQLiteCommand(string.Format("PRAGMA table_info(\"{0}\")", table), connection, transaction))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    existing.Add(reader.GetString(1));
                }
            }

            var sql = existing.Count == 0
                ? new[] { string.Format("CREATE TABLE \"{0}\" ({1}, PRIMARY KEY ({2}))", table, string.Join(", ", columns.Select(ColumnDefinition)), string.Join(", ", primaryKeys.Select(key => "\"" + key + "\""))) }
                : columns.Where(column => !existing.Contains(column.ColumnName)).Select(column => string.Format("ALTER TABLE \"{0}\" ADD COLUMN {1}", table, ColumnDefinition(column)));
            foreach (var text in sql)
            {
                using (var command = new SQLiteCommand(text, connection, transaction))
                {
                    command.ExecuteNonQuery();
                }
            }
        }

        private static string ColumnDefinition(DataColumn column)
        {
            string type = column.DataType == typeof(string) ? "TEXT" : column.DataType == typeof(DateTime) ? "DATETIME" : "INTEGER";
            string definition = string.Format("\"{0}\" {1}{2}{3}", column.ColumnName, type, column.AllowDBNull ? string.Empty : " NOT NULL", column.Unique ? " UNIQUE" : string.Empty);
            if (column.DefaultValue != DBNull.Value)
            {
                definition += string.Format(CultureInfo.InvariantCulture, column.DataType == typeof(string) ? " DEFAULT '{0}'" : " DEFAULT {0}", column.DefaultValue);
            }

            return definition;
        }
    }
}
