/*
 * Reads SQLsafe license keys and per-instance license state from a repository database, checks
 * single keys, and writes new keys back through stored procedures. LicensesVerification is the
 * main path. It builds a connection string with GetConnectionString and opens a connection. It
 * then picks the old or centralized model from the repository version held in
 * properties.SQLsafeOptions.Repository. Finally it fills a LicenseData with the keys, a
 * monitored-instance count and a summed limit. GetLicenses tries the centralized keys first and
 * falls back to the old mc_GetLicenses model when none come back, and the chosen model is written
 * back into the shared repository options.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using Melretro.SQLsafe.Shared;
using Melretro.SQLsafe.Shared.Licensing;
using properties = Installer_form_application.properties;

namespace Installer_form_application.Common
{
    /// <summary>
    /// Result of LicensesVerification: the distinct upper-cased keys found, how many instances
    /// count as monitored, and the summed Limit1 of keys at Athena level or later.
    /// </summary>
    public class LicenseData
    {
        public List<string> currentLicenses { get; set; }
        public int monitordInstances { get; set; }
        public int combinedLicensesLimit { get; set; }
    }

    public class LicenseHelper
    {
        private static readonly TracerX.Logger Log = TracerX.Logger.GetLogger("LicenseHelper");

        /// <summary>
        /// Returns the distinct non-empty keys from ms_GetCentralizedLicenseKeys, upper-cased so
        /// keys differing only in case count once. Any exception yields null instead of a list,
        /// which GetLicenses treats the same as an empty result.
        /// </summary>
        public static List<string> GetCentralizedLicences(SqlConnection conn)
        {
            List<string> licenses = new List<string>();
            try
            {
                using (var reader = SqlServerHelper.ExecuteStoredProcedureQueryR(conn, "ms_GetCentralizedLicenseKeys"))
                    while (reader.Read())
                    {
                        var key = SqlServerHelper.ReadColumn<string>(reader, "license_key");
                        if (string.IsNullOrEmpty(key)) continue;
                        key = key.ToUpper();
                        if (licenses.Contains(key)) continue;
                        licenses.Add(key);
                    }

                return licenses;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Lists each instance row from ms_GetAllInstanceLicenseInfo; exceptions are not caught
        /// here and reach the caller.
        /// </summary>
        public static InstanceLicenseInfoCollection GetInstancesInfo(SqlConnection conn)
        {
            using (var reader = SqlServerHelper.ExecuteStoredProcedureQueryR(conn, "ms_GetAllInstanceLicenseInfo"))
            {
                var instances = new InstanceLicenseInfoCollection();
                while (reader.Read())
                {
                    // NeverLicensed comes from whether the licensed column is DB null, separately
                    // from the Licensed flag read from the same column.
                    instances.Add(new InstanceLicenseInfo
                    {
                        InstanceID = SqlServerHelper.ReadColumn<int>(reader, "instance_id"),
                        InstanceName =
                            SqlServerHelper.ReadColumn<string>(reader, "instance_name"),
                        Licensed = SqlServerHelper.ReadColumn<bool>(reader, "licensed"),
                        NeverLicensed = SqlServerHelper.IsDBNull(reader, "licensed")
                    });
                }

                return instances;
            }
        }

        /// <summary>
        /// Opens its own connection to the given server and database with the credentials from the
        /// shared repository options, and disposes it on return. Example: two keys whose tokens
        /// report Athena or later with Limit1 5 and 10 give combinedLicensesLimit 15; a key below
        /// Athena adds nothing to the limit but still appears in currentLicenses.
        /// </summary>
        public static LicenseData LicensesVerification(string server_name, string database_name)
        {
            LicenseData licenseData = new LicenseData();

            string connectionString = string.Empty;
            int monitoredInstancesCount = 0;

            connectionString = GetConnectionString(properties.SQLsafeOptions.Repository.SQLAuth, server_name,
                database_name, properties.SQLsafeOptions.Repository.SQLUsername,
                properties.SQLsafeOptions.Repository.SQLPassword);
            using (var conn = new SqlConnection())
            {
                bool? isCentralizedLicensingModel = null;
                var licenseInfo = new ManagementServiceLicenseInfo();
                conn.ConnectionString = connectionString;
                licenseInfo.RepositoryInstance = server_name;
                conn.Open();

                Version repVersion = properties.SQLsafeOptions.Repository.repositoryVersion;

                // Repositories older than Amphitrite only have the old model, so the centralized
                // lookup is not tried for them.
                if (repVersion != null)
                {
                    if (repVersion < SQLsafeVersion.Amphitrite)
                    {
                        isCentralizedLicensingModel = false;
                        licenseInfo.LicenseKeys = LicenseHelper.GetLicensesFromOldLicensingModel(conn, ref monitoredInstancesCount);
                    }
                    else
                        licenseInfo.LicenseKeys = LicenseHelper.GetLicenses(conn, ref isCentralizedLicensingModel, ref monitoredInstancesCount);

                    // In the centralized model the monitored count is the number of instances
                    // flagged Licensed; otherwise it is the distinct server instance count that
                    // the old-model read put into monitoredInstancesCount.
                    if (isCentralizedLicensingModel.HasValue && isCentralizedLicensingModel.Value)
                    {
                        licenseInfo.Instances = LicenseHelper.GetInstancesInfo(conn);
                        foreach (InstanceLicenseInfo instance in licenseInfo.Instances)
                        {
                            if (instance.Licensed)
                            {
                                licenseData.monitordInstances += 1;
                            }
                        }
                    }
                    else
                    {
                        licenseData.monitordInstances = monitoredInstancesCount;
                    }
                }

                foreach (string licenseKey in licenseInfo.LicenseKeys)
                {
                    // GetToken decodes the key against the repository server name, the same call
                    // ValidateCentralizedLicenseKey uses.
                    SqlSafeLicenseToken token =
                  SqlSafeLicenseToken.GetToken(licenseKey, server_name);
                    if (token.Version >= SQLsafeVersion.Athena)
                    {
                            licenseData.combinedLicensesLimit = licenseData.combinedLicensesLimit + token.Limit1;
                    }
                }

                // Stores the detected model in the shared repository options for later steps to
                // read.
                properties.SQLsafeOptions.Repository.isCentralizedLicensingModel = (bool)isCentralizedLicensingModel;

                licenseData.currentLicenses = licenseInfo.LicenseKeys;
                return licenseData;
            }
        }

        public static Version GetRepositoryVersion(SqlConnection conn)
        {
            SqlCommand cmd = new SqlCommand("IF object_id('sp_RepositoryVersion', 'P') IS NOT NULL EXEC sp_RepositoryVersion; ELSE IF object_id('dbo.f_GetRepositoryVersion') IS NOT NULL SELECT dbo.f_GetRepositoryVersion(); ELSE RAISERROR('Database is not a SQLsafe Repository database.', 16, 1);",
                conn);
            try
            {
                Version version = null;
                SqlDataReader data = cmd.ExecuteReader();
                while (data.Read())
                {
                    if (data[0] == null)
                        return null;

                    var repositoryVersion = data[0].ToString();
                    version = new Version(repositoryVersion);

                    break;
                }

                return version;
            }
            catch (SqlException)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads mc_GetLicenses, where each row pairs a key with a server instance. Each row's
        /// instance is counted, upper-cased, even if its key is empty, while keys are de-duplicated
        /// and empty ones dropped. Example: rows (a, srv1), (A, SRV1), (empty, srv2) return [A] and
        /// set monitoredInstancesCount to 2.
        /// </summary>
        public static List<string> GetLicensesFromOldLicensingModel(SqlConnection conn, ref int monitoredInstancesCount)
        {
            var licenses = new List<string>();
            var instancesList = new List<string>();
            using (SqlDataReader reader = SqlServerHelper.ExecuteStoredProcedureQueryR(conn, "mc_GetLicenses"))
            {
                while (reader.Read())
                {
                    var key = SqlServerHelper.ReadColumn<string>(reader, "license_key");
                    var instance = SqlServerHelper.ReadColumn<string>(reader, "server_instance");

                    instance = instance.ToUpper();
                    if (!instancesList.Contains(instance))
                        instancesList.Add(instance);
                    
                    if (string.IsNullOrEmpty(key)) continue;
                    key = key.ToUpper();
                    if (licenses.Contains(key)) continue;
                    licenses.Add(key);
                }
            }
            monitoredInstancesCount = instancesList.Count;

            return licenses;
        }

        /// <summary>
        /// Sets isCentralizedLicensingModel to true when ms_GetCentralizedLicenseKeys yields at
        /// least one key. On null or empty it sets false and returns the old-model keys, which also
        /// fills monitoredInstancesCount; in the centralized case the count is left untouched.
        /// </summary>
        public static List<string> GetLicenses(SqlConnection conn, ref bool? isCentralizedLicensingModel, ref int monitoredInstancesCount)
        {
            var licenses = LicenseHelper.GetCentralizedLicences(conn);
            if (licenses == null || licenses.Count == 0)
            {
                isCentralizedLicensingModel = false;
                licenses = LicenseHelper.GetLicensesFromOldLicensingModel(conn, ref monitoredInstancesCount);
            }
            else
            {
                isCentralizedLicensingModel = true;
            }

            return licenses;
        }

        /// <summary>
        /// Does nothing for a null or empty list. All keys go through one connection with one
        /// ms_AddCentralizedLicenseKey call each. A failure ends the loop, so keys before it stay
        /// added and the rest are skipped, and the error is logged and shown in a message box
        /// rather than thrown.
        /// </summary>
        public static void AddLicenses(List<string> newLicenses, string repositoryInstance)
        {
            if (newLicenses != null && newLicenses.Count > 0)
            {
                string connectionString = string.Empty;
                try
                {
                    connectionString = GetConnectionString(properties.SQLsafeOptions.Repository.SQLAuth,
                        repositoryInstance,
                        properties.SQLsafeOptions.Repository.DatabaseName, properties.SQLsafeOptions.Repository.SQLUsername,
                        properties.SQLsafeOptions.Repository.SQLPassword);
                    using (var conn = new SqlConnection(connectionString))
                    {
                        conn.Open();
                        foreach (var newLicense in newLicenses)
                        {
                            SqlServerHelper.ExecuteNonQueryStoredProc(conn, "ms_AddCentralizedLicenseKey",
                                SqlServerHelper.NewParameter("@license_key", SqlDbType.NVarChar, newLicense));
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Error("LicenseHelper.AddLicenses() : Exception : " + ex.Message);
                    MessageBox.Show("Failed to add the license keys to the SQL Safe repository: " + ex.Message,
                        "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Returns null when the key can be used for centralized licensing, else the first failing
        /// reason as text. Checks run in order: validity for the repository host, expiry, release
        /// level, limit, single-instance use, trial. Errors that GetToken raises as
        /// SQLsafeException are returned as their message.
        /// </summary>
        public static string ValidateCentralizedLicenseKey(string licenseKey, string repositoryInstance)
        {
            try
            {
                var token = SqlSafeLicenseToken.GetToken(licenseKey, repositoryInstance);
                if (!token.IsValid)
                {
                    return string.Format("License {0} is not valid for the repository hosted on {1}.", token.Key,
                        repositoryInstance);
                }

                if (token.IsExpired)
                {
                    return string.Format("License {0} is expired.", token.Key);
                }

                var version = new Version(token.Version.Major, token.Version.Minor, 0, 0);
                if (version < SQLsafeVersion.Athena)
                {
                    return string.Format("License {0} is not valid for this SQLsafe release.", token.Key);
                }

                // A Limit1 of -1 passes this check and any other value must be positive, so 0 or
                // -2 are rejected here.
                if (token.Limit1 != -1 && token.Limit1 <= 0)
                {
                    return string.Format("License {0} is not supported by the SQLsafe Management Console.", token.Key);
                }

                // A -1 limit is then accepted only on an enterprise key.
                if (!token.IsEnterprise && token.Limit1 == -1)
                {
                    return "A single-instance license key cannot be used with centralized licensing.";
                }

                if (token.IsTrial)
                {
                    return "A trial license key cannot be used.";
                }

                return null;
            }
            catch (SQLsafeException e)
            {
                return e.Message;
            }
        }

        /// <summary>
        /// Builds an integrated-security string when isSqlAuth is false, ignoring username and
        /// password, and otherwise a SQL login string that includes them. Both enable
        /// MultipleActiveResultSets, which lets more than one result set be open on the same
        /// connection at once.
        /// </summary>
        public static string GetConnectionString(bool isSqlAuth, string serverName, string databaseName, string username, string password)
        {
            
            string connectionString;
            if (!isSqlAuth)
                connectionString = string.Concat("Data Source=", serverName, 
                                                ";Initial Catalog=", databaseName, 
                                                ";Persist Security Info=True;Integrated Security=True" +
                                                ";MultipleActiveResultSets=True");
            else
                connectionString = string.Concat("Data Source=", serverName,
                                                ";Initial Catalog=", databaseName, 
                                                ";Persist Security Info=True;User ID=", username, 
                                                ";Password=", password,
                                                ";MultipleActiveResultSets=True");

            return connectionString;
        }


    }
}
