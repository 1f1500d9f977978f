// Stand-in for Microsoft SQL Server's logins and catalog and the SQL Safe repository tables: the data file of the TDS stand-in (stubs/, not product code)
//
// Data file format (plain text, one setting a line; blank lines and lines starting with '#' or ';' are ignored):
//
//   [logins]                          SQL Server logins, one "user = password" a line
//   sa = SafePassw0rd!                (user names compare case-insensitively, passwords exactly)
//
//   [database master]                 a database that exists (master always exists, listed or not)
//
//   [database SQLsafeRepository]      a database; it is a SQL Safe repository when it has a version
//   version = 8.2.0.0                 repository version (what the version batch answers)
//   centralized_key = KEY             a centralized licence key (ms_GetCentralizedLicenseKeys); repeatable
//   instance = 1, SERVER1\INST1, true an instance: id, name, licensed true|false|null (ms_GetAllInstanceLicenseInfo)
//   license = KEY, SERVER1\INST1      an old-model licence: key (or null), server instance (mc_GetLicenses)
//
// A section may appear more than once; its settings add up. ms_AddCentralizedLicenseKey appends a
// "centralized_key = KEY" line (under a "[database NAME]" line when needed) to the end of the file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SqlServerStandIn
{
    internal sealed class Database
    {
        public string Name;
        public string Version;
        public List<string> CentralizedKeys = new List<string>();
        public List<object[]> Instances = new List<object[]>();
        public List<object[]> Licenses = new List<object[]>();

        public bool IsRepository => Version != null;
    }

    internal sealed class DataStore
    {
        private readonly string _path;
        private readonly Dictionary<string, string> _logins = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly List<Database> _databases = new List<Database>();
        private Database _lastSection;

        public DataStore(string path)
        {
            _path = path;
            string[] lines = File.ReadAllLines(path);
            bool inLogins = false;
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                int eq = line.IndexOf('=');
                if (line.Length == 0 || line.StartsWith("#") || line.StartsWith(";"))
                {
                    continue;
                }
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    string section = line.Substring(1, line.Length - 2).Trim();
                    inLogins = section.Equals("logins", StringComparison.OrdinalIgnoreCase);
                    bool isDatabase = section.StartsWith("database ", StringComparison.OrdinalIgnoreCase);
                    _lastSection = isDatabase ? AddDatabase(section.Substring(9).Trim()) : null;
                    if (!inLogins && !isDatabase)
                    {
                        throw Bad(i, "unknown section " + line);
                    }
                }
                else if (eq > 0 && inLogins)
                {
                    _logins[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                }
                else if (eq <= 0 || _lastSection == null || !ReadSetting(_lastSection, line.Substring(0, eq).Trim().ToLowerInvariant(), line.Substring(eq + 1).Trim()))
                {
                    throw Bad(i, "expected a known \"key = value\" setting inside a section");
                }
            }
            AddDatabase("master");
        }

        public bool CheckLogin(string user, string password)
        {
            string expected;
            return _logins.TryGetValue(user, out expected) && expected == password;
        }

        public Database Find(string name)
        {
            return _databases.FirstOrDefault(d => d.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
        }

        public List<string> DatabaseNames()
        {
            return _databases.Select(d => d.Name).ToList();
        }

        public List<string> CentralizedKeys(Database db)
        {
            lock (this)
            {
                return db.CentralizedKeys.ToList();
            }
        }

        // Adds a centralized key (unless the database holds it already) and appends it to the data file.
        public void AddCentralizedKey(Database db, string key)
        {
            lock (this)
            {
                if (db.CentralizedKeys.Any(k => k.Equals(key, StringComparison.OrdinalIgnoreCase)))
                {
                    return;
                }
                db.CentralizedKeys.Add(key);
                string text = File.ReadAllText(_path);
                string lines = (text.Length == 0 || text.EndsWith("\n") ? "" : Environment.NewLine)
                    + (_lastSection == db ? "" : Environment.NewLine + "[database " + db.Name + "]" + Environment.NewLine)
                    + "centralized_key = " + key + Environment.NewLine;
                File.AppendAllText(_path, lines);
                _lastSection = db;
            }
        }

        private Database AddDatabase(string name)
        {
            Database db = Find(name);
            if (db == null)
            {
                db = new Database { Name = name };
                _databases.Add(db);
            }
            return db;
        }

        private static bool ReadSetting(Database db, string key, string value)
        {
            string[] parts = value.Split(',').Select(p => p.Trim()).ToArray();
            bool isNull = parts[0].Equals("null", StringComparison.OrdinalIgnoreCase);
            if (key == "version")
            {
                db.Version = value;
            }
            else if (key == "centralized_key")
            {
                db.CentralizedKeys.Add(value);
            }
            else if (key == "instance" && parts.Length == 3)
            {
                bool? licensed = parts[2].Equals("null", StringComparison.OrdinalIgnoreCase) ? (bool?)null : bool.Parse(parts[2]);
                db.Instances.Add(new object[] { int.Parse(parts[0]), parts[1], licensed });
            }
            else if (key == "license" && parts.Length == 2)
            {
                db.Licenses.Add(new object[] { isNull ? null : parts[0], parts[1] });
            }
            else
            {
                return false;
            }
            return true;
        }

        private Exception Bad(int lineIndex, string message)
        {
            return new FormatException(_path + " line " + (lineIndex + 1) + ": " + message);
        }
    }
}
