// Stand-in for the phone's LINQ to SQL (System.Data.Linq and System.Data.Linq.Mapping): a
// DataContext keeps the rows of its Table<T> fields in a SQLite file in the phone's isolated
// storage folder, handing on to Microsoft.Data.Sqlite. Queries run over the rows read back.
using System.Collections;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Data.Sqlite;

namespace System.Data.Linq
{
    public class DataContext
    {
        private const string IsolatedStore = "isostore:/";
        private readonly string _fileName;
        private readonly List<KeyValuePair<object, bool>> _changes = new List<KeyValuePair<object, bool>>();

        /// <summary>
        /// Data Source=isostore:/NAME.sdf is the file NAME.sdf in the isolated storage folder:
        /// isostore/ in the working directory, or the folder that ISOSTORE names.
        /// </summary>
        public DataContext(string fileOrConnection)
        {
            string folder = Environment.GetEnvironmentVariable("ISOSTORE") ?? "isostore";
            _fileName = Path.Combine(folder, fileOrConnection.Substring(fileOrConnection.IndexOf(IsolatedStore) + IsolatedStore.Length));
            foreach (FieldInfo table in Tables())
            {
                table.SetValue(this, Activator.CreateInstance(table.FieldType, BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { this }, null));
            }
        }

        public bool DatabaseExists()
        {
            return File.Exists(_fileName);
        }

        /// <summary>
        /// A table for each Table&lt;T&gt; field, named after T, with a column for each [Column]
        /// property. A database generated key is an autoincrement key.
        /// </summary>
        public void CreateDatabase()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_fileName)));
            using (SqliteConnection connection = Open(SqliteOpenMode.ReadWriteCreate))
            {
                foreach (FieldInfo table in Tables())
                {
                    Type row = table.FieldType.GetGenericArguments()[0];
                    List<string> columns = new List<string>();
                    foreach (KeyValuePair<PropertyInfo, ColumnAttribute> column in Columns(row))
                    {
                        columns.Add(column.Key.Name + (column.Key.PropertyType == typeof(string) ? " TEXT" : " INTEGER")
                            + (column.Value.IsPrimaryKey ? " PRIMARY KEY" : "")
                            + (column.Value.IsDbGenerated ? " AUTOINCREMENT" : "")
                            + (column.Value.CanBeNull ? "" : " NOT NULL"));
                    }
                    SqliteCommand command = connection.CreateCommand();
                    command.CommandText = "CREATE TABLE " + row.Name + " (" + string.Join(", ", columns) + ")";
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Runs the queued inserts, then the queued deletes, in one transaction. An inserted row
        /// whose key syncs on insert gets the generated key back.
        /// </summary>
        public void SubmitChanges()
        {
            // Only the queued inserts and deletes are written: changing a property of a row that
            // was read back is never saved, unlike LINQ to SQL, which tracks the objects it hands
            // out and writes such changes as updates on SubmitChanges.
            using (SqliteConnection connection = Open(SqliteOpenMode.ReadWrite))
            using (SqliteTransaction transaction = connection.BeginTransaction())
            {
                foreach (KeyValuePair<object, bool> change in _changes.OrderBy(c => !c.Value))
                {
                    Type row = change.Key.GetType();
                    List<KeyValuePair<PropertyInfo, ColumnAttribute>> columns = Columns(row);
                    SqliteCommand command = connection.CreateCommand();
                    command.Transaction = transaction;
                    if (change.Value)
                    {
                        List<PropertyInfo> values = columns.Where(c => !c.Value.IsDbGenerated).Select(c => c.Key).ToList();
                        command.CommandText = "INSERT INTO " + row.Name + " (" + string.Join(", ", values.Select(p => p.Name))
                            + ") VALUES (" + string.Join(", ", values.Select(p => "@" + p.Name)) + ")";
                        foreach (PropertyInfo value in values)
                        {
                            command.Parameters.AddWithValue("@" + value.Name, value.GetValue(change.Key) ?? DBNull.Value);
                        }
                        command.ExecuteNonQuery();
                        foreach (KeyValuePair<PropertyInfo, ColumnAttribute> generated in columns.Where(c => c.Value.AutoSync == AutoSync.OnInsert))
                        {
                            command.CommandText = "SELECT last_insert_rowid()";
                            command.Parameters.Clear();
                            generated.Key.SetValue(change.Key, Convert.ChangeType(command.ExecuteScalar(), generated.Key.PropertyType));
                        }
                    }
                    else
                    {
                        PropertyInfo key = columns.First(c => c.Value.IsPrimaryKey).Key;
                        command.CommandText = "DELETE FROM " + row.Name + " WHERE " + key.Name + " = @key";
                        command.Parameters.AddWithValue("@key", key.GetValue(change.Key));
                        command.ExecuteNonQuery();
                    }
                }
                transaction.Commit();
            }
            _changes.Clear();
        }

        internal void Queue(object entity, bool insert)
        {
            _changes.Add(new KeyValuePair<object, bool>(entity, insert));
        }

        internal List<TEntity> Read<TEntity>()
        {
            List<TEntity> rows = new List<TEntity>();
            using (SqliteConnection connection = Open(SqliteOpenMode.ReadWrite))
            {
                SqliteCommand command = connection.CreateCommand();
                command.CommandText = "SELECT * FROM " + typeof(TEntity).Name;
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Each enumeration builds new objects, so a row read twice gives two
                        // different instances, unlike LINQ to SQL, whose identity cache hands back
                        // the same object for the same key within one DataContext.
                        TEntity row = Activator.CreateInstance<TEntity>();
                        foreach (KeyValuePair<PropertyInfo, ColumnAttribute> column in Columns(typeof(TEntity)))
                        {
                            object value = reader[column.Key.Name];
                            column.Key.SetValue(row, value == DBNull.Value ? null : Convert.ChangeType(value, column.Key.PropertyType));
                        }
                        rows.Add(row);
                    }
                }
            }
            return rows;
        }

        private SqliteConnection Open(SqliteOpenMode mode)
        {
            SqliteConnection connection = new SqliteConnection(new SqliteConnectionStringBuilder() { DataSource = _fileName, Mode = mode }.ToString());
            connection.Open();
            return connection;
        }

        private IEnumerable<FieldInfo> Tables()
        {
            return GetType().GetFields().Where(f => f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(Table<>));
        }

        private static List<KeyValuePair<PropertyInfo, ColumnAttribute>> Columns(Type row)
        {
            return row.GetProperties()
                .Where(p => p.IsDefined(typeof(ColumnAttribute)))
                .Select(p => new KeyValuePair<PropertyInfo, ColumnAttribute>(p, p.GetCustomAttribute<ColumnAttribute>()))
                .ToList();
        }
    }

    public sealed class Table<TEntity> : IEnumerable<TEntity> where TEntity : class
    {
        private readonly DataContext _context;

        internal Table(DataContext context)
        {
            _context = context;
        }

        public void InsertOnSubmit(TEntity entity)
        {
            _context.Queue(entity, true);
        }

        public void DeleteOnSubmit(TEntity entity)
        {
            // Any object is queued here, whether or not this context read or inserted it; LINQ to
            // SQL throws an InvalidOperationException for an entity that is not attached to the
            // context.
            _context.Queue(entity, false);
        }

        public IEnumerator<TEntity> GetEnumerator()
        {
            return _context.Read<TEntity>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

namespace System.Data.Linq.Mapping
{
    public enum AutoSync
    {
        Default,
        OnInsert
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TableAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ColumnAttribute : Attribute
    {
        public ColumnAttribute()
        {
            CanBeNull = true;
        }

        public bool IsPrimaryKey { get; set; }

        public bool CanBeNull { get; set; }

        public bool IsDbGenerated { get; set; }

        /// <summary>
        /// The phone database's own type; SQLite takes the type from the property instead.
        /// </summary>
        public string DbType { get; set; }

        public AutoSync AutoSync { get; set; }
    }
}
