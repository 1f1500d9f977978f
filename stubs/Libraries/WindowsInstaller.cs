// Stand-in for Microsoft.Deployment.WindowsInstaller.dll: Database and Record, enough to read an MSI's Property table.
// The "MSI" that this reads is the stand-in package file (stubs/Setups/MelretroDashboard.msi): a text file whose
// lines are "Property<TAB>Value" rows of the Property table.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace Microsoft.Deployment.WindowsInstaller
{
    public class Record : IDisposable
    {
        private readonly object[] fields;

        public Record(params object[] fields)
        {
            this.fields = fields;
        }

        public object this[int field]
        {
            get { return fields[field - 1]; }
        }

        public void Dispose()
        {
        }
    }

    public class Database : IDisposable
    {
        private static readonly Regex PropertyQuery = new Regex(
            @"^\s*SELECT\s+`?Value`?\s+FROM\s+`?Property`?\s+WHERE\s+`?Property`?\s*=\s*\?\s*$", RegexOptions.IgnoreCase);

        private readonly Dictionary<string, string> properties = new Dictionary<string, string>();

        public Database(string filePath)
        {
            foreach (string line in File.ReadAllLines(filePath))
            {
                string[] columns = line.Split('\t');
                if (columns.Length == 2 && !line.StartsWith("#"))
                {
                    properties[columns[0].Trim()] = columns[1].Trim();
                }
            }
            if (!properties.ContainsKey("ProductCode"))
            {
                throw new InvalidDataException(filePath + " is not a Windows Installer package.");
            }
        }

        public object ExecuteScalar(string sql, Record record)
        {
            // This stub answers only a query for Value from the Property table with one ?
            // parameter and throws NotSupportedException for any other SQL, unlike the Database
            // class of the Windows Installer library, which runs any Windows Installer SQL query.
            if (!PropertyQuery.IsMatch(sql))
            {
                throw new NotSupportedException("Only the Property table can be queried: " + sql);
            }
            string value;
            return properties.TryGetValue(Convert.ToString(record[1]), out value) ? value : null;
        }

        public void Dispose()
        {
        }
    }
}
