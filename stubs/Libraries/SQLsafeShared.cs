// Stand-in for SQLsafeShared.dll (Melretro.SQLsafe.Shared and .Licensing): versions, SQLsafeException, SqlServerHelper
// and the licence types. The licence-key decoder can't be had: SqlSafeLicenseToken accepts no key, so every key is invalid.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Melretro.SQLsafe.Shared
{
    public static class SQLsafeVersion
    {
        /// <summary>The version this installer installs.</summary>
        public static readonly Version ApplicationVersion = new Version(9, 1, 0, 65);

        /// <summary>Releases that the licensing rules name.</summary>
        public static readonly Version Aphrodite = new Version(7, 4, 0, 0);
        public static readonly Version Athena = new Version(8, 0, 0, 0);
        /// <summary>8.3: the move to centralized licensing.</summary>
        public static readonly Version Amphitrite = new Version(8, 3, 0, 0);
    }

    public class SQLsafeException : Exception
    {
        public SQLsafeException(string message) : base(message)
        {
        }
    }

    public static class SqlServerHelper
    {
        public static SqlDataReader ExecuteStoredProcedureQueryR(SqlConnection connection, string procedure, params SqlParameter[] parameters)
        {
            return NewProcedure(connection, procedure, parameters).ExecuteReader();
        }

        public static int ExecuteNonQueryStoredProc(SqlConnection connection, string procedure, params SqlParameter[] parameters)
        {
            using (SqlCommand command = NewProcedure(connection, procedure, parameters))
            {
                return command.ExecuteNonQuery();
            }
        }

        public static SqlParameter NewParameter(string name, SqlDbType type, object value)
        {
            return new SqlParameter(name, type) { Value = value ?? DBNull.Value };
        }

        /// <summary>The column's value, or default(T) when it is NULL.</summary>
        public static T ReadColumn<T>(IDataRecord reader, string column)
        {
            object value = reader[reader.GetOrdinal(column)];
            return value == DBNull.Value ? default(T) : (T)value;
        }

        public static bool IsDBNull(IDataRecord reader, string column)
        {
            return reader.IsDBNull(reader.GetOrdinal(column));
        }

        private static SqlCommand NewProcedure(SqlConnection connection, string procedure, SqlParameter[] parameters)
        {
            var command = new SqlCommand(procedure, connection) { CommandType = CommandType.StoredProcedure };
            command.Parameters.AddRange(parameters);
            return command;
        }
    }
}

namespace Melretro.SQLsafe.Shared.Licensing
{
    /// <summary>
    /// A decoded licence key. The real decoder (and its keys) can't be had here, so no key decodes:
    /// every token is invalid, version 0.0, limit 0, and the licence check stays in force.
    /// </summary>
    public class SqlSafeLicenseToken
    {
        private SqlSafeLicenseToken(string key)
        {
            Key = key;
        }

        public string Key { get; }
        public Version Version { get; } = new Version(0, 0, 0, 0);
        public int Limit1 { get; }
        public bool IsValid { get; }
        public bool IsExpired { get; }
        public bool IsEnterprise { get; }
        public bool IsTrial { get; }

        public static SqlSafeLicenseToken GetToken(string key, string repositoryInstance)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new SQLsafeException("A license key must be entered.");
            }
            return new SqlSafeLicenseToken(key.Trim().ToUpperInvariant());
        }
    }

    public class InstanceLicenseInfo
    {
        public int InstanceID { get; set; }
        public string InstanceName { get; set; }
        public bool Licensed { get; set; }
        public bool NeverLicensed { get; set; }
    }

    public class InstanceLicenseInfoCollection : List<InstanceLicenseInfo>
    {
    }

    public class ManagementServiceLicenseInfo
    {
        public string RepositoryInstance { get; set; }
        public List<string> LicenseKeys { get; set; } = new List<string>();
        public InstanceLicenseInfoCollection Instances { get; set; } = new InstanceLicenseInfoCollection();
    }
}
