// Replacement for the SimpleSQL asset (a SQLite manager component), not the asset itself: queries
// run on a working file in persistentDataPath through Mono.Data.Sqlite.
using System.Collections.Generic;
using System.IO;
using Mono.Data.Sqlite;
using UnityEngine;

namespace SimpleSQL
{
    public class SimpleDataRow
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public object this[string column]
        {
            get { return values[column]; }
            internal set { values[column] = value; }
        }
    }

    public class SimpleDataTable
    {
        public List<SimpleDataRow> rows { get; } = new List<SimpleDataRow>();
    }

    public class SimpleSQLManager : MonoBehaviour
    {
        // The working file's name in persistentDataPath.
        public string fileName;

        // SQL that creates the working file when it is missing; none for a file that comes from elsewhere.
        public TextAsset schema;

        SqliteConnection connection;

        void Awake()
        {
            Initialize(true);
        }

        // Opens the working file anew (the scripts call it after copying the file).
        public void Initialize(bool forceReinitialization)
        {
            Close();
            Directory.CreateDirectory(Application.persistentDataPath);
            string path = Path.Combine(Application.persistentDataPath, fileName);
            bool bNew = !File.Exists(path);
            connection = new SqliteConnection("Data Source=" + path);
            connection.Open();
            if (bNew && schema != null)
                QueryGeneric(schema.text);
        }

        public void Close()
        {
            connection?.Dispose();
            connection = null;
        }

        // Binds each ? to the next argument; INTEGER values come back as int where they fit.
        public SimpleDataTable QueryGeneric(string query, params object[] args)
        {
            var table = new SimpleDataTable();
            using (var command = connection.CreateCommand())
            {
                command.CommandText = query;
                foreach (var arg in args)
                    command.Parameters.Add(new SqliteParameter { Value = arg });
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var row = new SimpleDataRow();
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            object value = reader.GetValue(i);
                            if (value is long l && l >= int.MinValue && l <= int.MaxValue)
                                value = (int)l;
                            row[reader.GetName(i)] = value;
                        }
                        table.rows.Add(row);
                    }
                }
            }
            return table;
        }
    }
}
