using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;

namespace ElsaRix.Configuration.LegacyMfaServer
{
    /// <summary>
    /// Loads a CSV table (first line: the column names; fields may be quoted) into a DataTable of
    /// strings, from a file or from a resource embedded in this assembly.
    /// </summary>
    public class ConfigurationTableLoad
    {
        public static DataTable LoadTableFromEmbeddedResource(string resourceName)
        {
            using (var stream = typeof(ConfigurationTableLoad).Assembly.GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                    throw new FileNotFoundException("Embedded resource not found", resourceName);
                using (var reader = new StreamReader(stream))
                    return Load(reader);
            }
        }

        public DataTable LoadTableFromPath(string path)
        {
            using (var reader = new StreamReader(path))
                return Load(reader);
        }

        private static DataTable Load(TextReader reader)
        {
            var table = new DataTable();
            foreach (var name in ReadRecord(reader) ?? new List<string>())
                table.Columns.Add(name);
            List<string> record;
            while ((record = ReadRecord(reader)) != null)
            {
                if (record.Count == 1 && record[0].Length == 0)
                    continue;
                var row = table.NewRow();
                for (int i = 0; i < record.Count && i < table.Columns.Count; i++)
                    row[i] = record[i];
                table.Rows.Add(row);
            }
            return table;
        }

        /// <summary>
        /// Reads one record; a quoted field may hold commas, doubled quotes and line breaks.
        /// </summary>
        private static List<string> ReadRecord(TextReader reader)
        {
            if (reader.Peek() < 0)
                return null;
            var fields = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            int c;
            while ((c = reader.Read()) >= 0)
            {
                if (quoted)
                {
                    if (c == '"' && reader.Peek() == '"')
                        field.Append((char)reader.Read());
                    else if (c == '"')
                        quoted = false;
                    else
                        field.Append((char)c);
                }
                else if (c == '"')
                    quoted = true;
                else if (c == ',')
                {
                    fields.Add(field.ToString());
                    field.Clear();
                }
                else if (c == '\n')
                    break;
                else if (c != '\r')
                    field.Append((char)c);
            }
            fields.Add(field.ToString());
            return fields;
        }
    }
}
