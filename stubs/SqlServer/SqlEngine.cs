// Stand-in for Microsoft SQL Server's query engine and the SQL Safe repository procedures: the statements the installer sends (stubs/, not product code)
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    // An error SQL Server would raise: number, state, class (severity), message, procedure.
    internal sealed class SqlServerError : Exception
    {
        public SqlServerError(int number, byte state, byte severity, string message, string proc = "")
            : base(message)
        {
            Number = number;
            State = state;
            Class = severity;
            Proc = proc;
        }

        public int Number { get; }
        public byte State { get; }
        public byte Class { get; }
        public string Proc { get; }
    }

    internal sealed class ResultSet
    {
        public readonly Column[] Columns;
        public readonly List<object[]> Rows;

        public ResultSet(Column[] columns, IEnumerable<object[]> rows)
        {
            Columns = columns;
            Rows = rows.ToList();
        }
    }

    internal sealed class SqlEngine
    {
        private const ushort SelectCommand = 0xC1;
        private const string VersionBatch = "IF object_id('sp_RepositoryVersion', 'P') IS NOT NULL EXEC sp_RepositoryVersion; "
            + "ELSE IF object_id('dbo.f_GetRepositoryVersion') IS NOT NULL SELECT dbo.f_GetRepositoryVersion(); "
            + "ELSE RAISERROR('Database is not a SQLsafe Repository database.', 16, 1);";

        private static readonly Regex SysDatabases = new Regex(
            @"^select\s+name\s+from\s+(?:master\s*\.\s*)?sys\s*\.\s*databases"
            + @"(?:\s+where\s+name\s*=\s*(?:n?'(?<literal>(?:[^']|'')*)'|(?<variable>@\w+)))?$",
            RegexOptions.IgnoreCase);
        private static readonly Regex Exec = new Regex(@"^exec(?:ute)?\s+(?<name>[\w\.\[\]]+)$", RegexOptions.IgnoreCase);
        private static readonly Regex From = new Regex(@"\bfrom\s+(?<name>[\w\.\[\]#]+)", RegexOptions.IgnoreCase);

        private readonly DataStore _store;
        private readonly Database _database;

        public SqlEngine(DataStore store, Database database)
        {
            _store = store;
            _database = database;
        }

        public void ExecuteBatch(string sql, TokenWriter w)
        {
            try
            {
                ResultSet result = Statement(sql, new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase));
                WriteResult(result, w, TokenWriter.DoneToken, TokenWriter.DoneFinal);
                if (result == null)
                {
                    w.Done(TokenWriter.DoneToken, TokenWriter.DoneFinal, 0, 0);
                }
            }
            catch (SqlServerError e)
            {
                WriteError(e, w, TokenWriter.DoneToken);
            }
        }

        // An RPC request (after ALL_HEADERS): a procedure by name or by id (10 = sp_executesql) and its parameters.
        public void ExecuteRpc(byte[] payload, int pos, TokenWriter w)
        {
            string name;
            int nameLength = BitConverter.ToUInt16(payload, pos);
            pos += 2;
            if (nameLength == 0xFFFF)
            {
                int procId = BitConverter.ToUInt16(payload, pos);
                // Only procedure id 10 is known here; any other id ends in "could not find stored
                // procedure", while SQL Server runs the built-in procedure that the id stands for.
                name = procId == 10 ? "sp_executesql" : "(procedure id " + procId + ")";
                pos += 2;
            }
            else
            {
                name = Encoding.Unicode.GetString(payload, pos, nameLength * 2);
                pos += nameLength * 2;
            }
            pos += 2;
            List<KeyValuePair<string, object>> parameters = new List<KeyValuePair<string, object>>();
            while (pos < payload.Length && payload[pos] != 0x80 && payload[pos] != 0xFF)
            {
                int length = payload[pos++];
                string parameterName = Encoding.Unicode.GetString(payload, pos, length * 2);
                pos += length * 2 + 1;
                parameters.Add(new KeyValuePair<string, object>(parameterName, ReadValue(payload, ref pos)));
            }
            try
            {
                ResultSet result = null;
                string bare = BareName(name);
                if (bare.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
                {
                    if (parameters.Count == 0 || !(parameters[0].Value is string))
                    {
                        throw new SqlServerError(201, 4, 16, "Procedure or function 'sp_executesql' expects parameter '@statement', which was not supplied.", "sp_executesql");
                    }
                    // The second parameter holds the @params declarations and is skipped unread.
                    // SQL Server uses it to type the arguments and rejects arguments that do not
                    // match.
                    result = Statement((string)parameters[0].Value, Arguments(parameters.Skip(2)));
                }
                else if (!bare.Equals("sp_reset_connection", StringComparison.OrdinalIgnoreCase))
                {
                    result = Procedure(name, Arguments(parameters));
                }
                WriteResult(result, w, TokenWriter.DoneInProcToken, TokenWriter.DoneMore);
                w.ReturnStatus(0);
                w.Done(TokenWriter.DoneProcToken, TokenWriter.DoneFinal, 0, 0);
            }
            catch (SqlServerError e)
            {
                WriteError(e, w, TokenWriter.DoneProcToken);
            }
        }

        private ResultSet Statement(string sql, Dictionary<string, object> arguments)
        {
            string text = Regex.Replace(sql, @"\s+", " ").Trim().TrimEnd(';').Trim();
            if (Squeeze(text).Equals(Squeeze(VersionBatch).TrimEnd(';'), StringComparison.OrdinalIgnoreCase))
            {
                if (!_database.IsRepository)
                {
                    throw new SqlServerError(50000, 1, 16, "Database is not a SQLsafe Repository database.");
                }
                return Procedure("sp_RepositoryVersion", arguments);
            }
            Match m = SysDatabases.Match(text);
            object wanted = null;
            if (m.Success && m.Groups["variable"].Success && !arguments.TryGetValue(m.Groups["variable"].Value, out wanted))
            {
                throw new SqlServerError(137, 2, 15, "Must declare the scalar variable \"" + m.Groups["variable"].Value + "\".");
            }
            if (m.Success)
            {
                // No WHERE: every database; "WHERE name = x": the one named x (none when x is NULL).
                wanted = m.Groups["literal"].Success ? m.Groups["literal"].Value.Replace("''", "'") : wanted;
                bool all = !m.Groups["literal"].Success && !m.Groups["variable"].Success;
                return new ResultSet(new[] { new Column("name", SqlDbType.NVarChar) }, _store.DatabaseNames()
                    .Where(n => all || (wanted is string && n.Equals(((string)wanted).TrimEnd(' '), StringComparison.OrdinalIgnoreCase)))
                    .Select(n => new object[] { n }));
            }
            m = Exec.Match(text);
            if (m.Success)
            {
                return Procedure(m.Groups["name"].Value, arguments);
            }
            // Statements of any other shape fail here with error 208 or 102, where SQL Server
            // would parse and run them.
            m = From.Match(text);
            if (m.Success && text.StartsWith("select", StringComparison.OrdinalIgnoreCase))
            {
                throw new SqlServerError(208, 1, 16, "Invalid object name '" + m.Groups["name"].Value + "'.");
            }
            throw new SqlServerError(102, 1, 15, "Incorrect syntax near '" + (text.Length > 0 ? text.Split(' ')[0] : ";") + "'.");
        }

        // Stored procedures of a SQL Safe repository database (in other databases they do not exist).
        private ResultSet Procedure(string name, Dictionary<string, object> arguments)
        {
            Database db = _database;
            Column version = new Column("", SqlDbType.NVarChar);
            Column key = new Column("license_key", SqlDbType.NVarChar);
            switch (db.IsRepository ? BareName(name).ToLowerInvariant() : "")
            {
                case "sp_repositoryversion":
                    return new ResultSet(new[] { version }, new[] { new object[] { db.Version } });
                case "ms_getcentralizedlicensekeys":
                    return new ResultSet(new[] { key }, _store.CentralizedKeys(db).Select(k => new object[] { k }));
                case "ms_getallinstancelicenseinfo":
                    return new ResultSet(new[] { new Column("instance_id", SqlDbType.Int), new Column("instance_name", SqlDbType.NVarChar), new Column("licensed", SqlDbType.Bit) }, db.Instances);
                case "mc_getlicenses":
                    return new ResultSet(new[] { key, new Column("server_instance", SqlDbType.NVarChar) }, db.Licenses);
                case "ms_addcentralizedlicensekey":
                    object value;
                    if (!arguments.TryGetValue("@license_key", out value) || !(value is string))
                    {
                        throw new SqlServerError(201, 4, 16, "Procedure or function 'ms_AddCentralizedLicenseKey' expects parameter '@license_key', which was not supplied.", "ms_AddCentralizedLicenseKey");
                    }
                    _store.AddCentralizedKey(db, (string)value);
                    return null;
                default:
                    throw new SqlServerError(2812, 62, 16, "Could not find stored procedure '" + name + "'.");
            }
        }

        private static void WriteResult(ResultSet result, TokenWriter w, byte doneToken, ushort status)
        {
            if (result == null)
            {
                return;
            }
            w.ColMetadata(result.Columns);
            foreach (object[] row in result.Rows)
            {
                w.Row(result.Columns, row);
            }
            w.Done(doneToken, (ushort)(status | TokenWriter.DoneCount), SelectCommand, result.Rows.Count);
        }

        private static void WriteError(SqlServerError e, TokenWriter w, byte doneToken)
        {
            w.Error(e.Number, e.State, e.Class, e.Message, e.Proc, 1);
            w.Done(doneToken, TokenWriter.DoneError, 0, 0);
        }

        private static Dictionary<string, object> Arguments(IEnumerable<KeyValuePair<string, object>> parameters)
        {
            Dictionary<string, object> arguments = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (KeyValuePair<string, object> parameter in parameters)
            {
                arguments[parameter.Key] = parameter.Value;
            }
            return arguments;
        }

        // "[dbo].[name]", "dbo.name", "master..name" -> "name".
        private static string BareName(string name)
        {
            string[] parts = name.Replace("[", "").Replace("]", "").Split('.');
            return parts[parts.Length - 1];
        }

        private static string Squeeze(string s)
        {
            return Regex.Replace(s, @"\s+", "");
        }

        // A parameter value (TYPE_INFO, then the value) of the types SqlClient sends for strings (nvarchar, nvarchar(max), ntext), ints and bits.
        private static object ReadValue(byte[] payload, ref int pos)
        {
            byte type = payload[pos++];
            if (type == 0xE7 || type == 0xEF)
            {
                // NVARCHAR / NCHAR: max length, collation, then a USHORT length (0xFFFF = NULL) or, for nvarchar(max), PLP chunks.
                int max = BitConverter.ToUInt16(payload, pos);
                pos += 7;
                if (max != 0xFFFF)
                {
                    int length = BitConverter.ToUInt16(payload, pos);
                    pos += 2 + (length == 0xFFFF ? 0 : length);
                    return length == 0xFFFF ? null : Encoding.Unicode.GetString(payload, pos - length, length);
                }
                bool isNull = BitConverter.ToUInt64(payload, pos) == ulong.MaxValue;
                pos += 8;
                StringBuilder text = new StringBuilder();
                for (int chunk = isNull ? 0 : BitConverter.ToInt32(payload, pos); chunk != 0; chunk = BitConverter.ToInt32(payload, pos))
                {
                    text.Append(Encoding.Unicode.GetString(payload, pos + 4, chunk));
                    pos += 4 + chunk;
                }
                pos += isNull ? 0 : 4;
                return isNull ? null : text.ToString();
            }
            if (type == 0x63)
            {
                // NTEXT (sp_executesql statements over 4000 characters): max length, collation, then an INT length (-1 = NULL).
                int length = BitConverter.ToInt32(payload, pos + 9);
                pos += 13 + Math.Max(length, 0);
                return length < 0 ? null : Encoding.Unicode.GetString(payload, pos - length, length);
            }
            if (type == 0x26 || type == 0x68)
            {
                // INTN / BITN: max length, then a BYTE length (0 = NULL) and the value.
                int length = payload[pos + 1];
                pos += 2 + length;
                if (length == 0)
                {
                    return null;
                }
                if (type == 0x68)
                {
                    return payload[pos - 1] != 0;
                }
                return length == 8 ? BitConverter.ToInt64(payload, pos - 8) : length == 4 ? BitConverter.ToInt32(payload, pos - 4) : length == 2 ? BitConverter.ToInt16(payload, pos - 2) : (object)(int)payload[pos - 1];
            }
            // Other parameter types stop the request here, whereas SQL Server accepts every type.
            // Execute in TdsServer turns this exception into error 8009.
            throw new NotSupportedException("parameter type 0x" + type.ToString("X2") + " is not supported by this stand-in");
        }
    }
}
