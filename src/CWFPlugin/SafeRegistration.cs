/*
 * Registers this SQL Safe installation with a Dashboard over HTTP and reports success as a bool.
 * RegisterSafe takes the host and credentials from DashboardOptions and builds a Product from the
 * display name, application version, machine name and REST service port. It asks the Dashboard
 * whether that name and instance are available, then posts the product as JSON. Only a
 * WebException is caught and turned into false; any other exception reaches the caller.
 */
using System;
using System.Net;
using System.Text;
using Melretro.SQLsafe.Shared;
using Newtonsoft.Json;
using PluginCommon;
using TracerX;

namespace Installer_form_application.CWFPlugin
{
    /// <summary>
    /// Registers SQL Safe (display name, version, REST service port) with the MELRETRO Dashboard named in
    /// DashboardOptions, through the Dashboard's core services REST API.
    /// </summary>
    public class SafeRegistration
    {
        private static readonly Logger Log = Logger.GetLogger("SafeRegistration");

        /// <summary>True when the Dashboard accepted the registration; an instance of the same display name is upgraded.</summary>
        public bool RegisterSafe()
        {
            DashboardOptions dashboard = properties.DashboardOptions;
            // The local choice uses localhost with the IDS credentials; a remote one uses
            // RemoteHostname with the remote credentials.
            string host = dashboard.InstallLocal ? "localhost" : dashboard.RemoteHostname;
            string username = dashboard.InstallLocal ? dashboard.IDSUsername : dashboard.RemoteUsername;
            string password = dashboard.InstallLocal ? dashboard.IDSPassword : dashboard.RemotePassword;
            string baseUrl = $"http://{host}:{dashboard.CoreServicesPort}";
            var product = new Product
            {
                Name = Constants.ProductName,
                Instance = dashboard.DisplayName,
                Version = SQLsafeVersion.ApplicationVersion.ToString(),
                Location = Environment.MachineName,
                Port = dashboard.SqlSafeRestServicePort
            };
            try
            {
                using (var client = new WebClient())
                {
                    // HTTP Basic authentication: "username:password" is encoded as UTF-8, then as
                    // Base64, and set before the availability check.
                    client.Headers[HttpRequestHeader.Authorization] =
                        "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(username + ":" + password));
                    // Escaping stops a display name containing spaces or & from breaking the
                    // query; for example, a space becomes %20.
                    string query = "?name=" + Uri.EscapeDataString(product.Name) + "&instance=" + Uri.EscapeDataString(product.Instance);
                    bool available = JsonConvert.DeserializeObject<bool>(client.DownloadString(baseUrl + Constants.CwfApiIsAvailablePath + query));
                    client.Headers[HttpRequestHeader.ContentType] = "application/json";
                    // A false answer from the availability check adds upgrade=true. The
                    // Content-Type is set after the GET, so only this POST carries it.
                    client.UploadString(baseUrl + Constants.CwfApiProductsPath + (available ? string.Empty : "?upgrade=true"), "POST",
                        JsonConvert.SerializeObject(product));
                }
                Log.Info("SafeRegistration.RegisterSafe() : {0} {1} registered with the Dashboard at {2}", product.Instance, product.Version, baseUrl);
                return true;
            }
            catch (WebException ex)
            {
                Log.Error("SafeRegistration.RegisterSafe() : Exception : " + ex.Message);
                return false;
            }
        }
    }
}
