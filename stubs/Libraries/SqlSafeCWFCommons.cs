// Stand-in for SqlSafeCWFCommons.dll and PluginCommon.dll: the plug-in's registration models and
// InstanceRegistrationHelper, which asks the Dashboard's REST service (core services, HTTP with basic authentication)
// for the products registered with it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Melretro.SQLsafe.CWFPlugin.Common.Models;
using Newtonsoft.Json;
using PluginCommon;

namespace PluginCommon
{
    /// <summary>A product registered with the Dashboard.</summary>
    public class Product
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Instance { get; set; }
        public string Version { get; set; }
        public string Location { get; set; }
        public int Port { get; set; }
    }
}

namespace Melretro.SQLsafe.CWFPlugin.Common.Models
{
    public class HostUrlData
    {
        public string HostName { get; set; }
        public int PortNumber { get; set; }
    }

    public class CwfServerInfo
    {
        public HostUrlData HostUrl { get; set; }
        public string ServiceAccount { get; set; }
        public string ServiceAccountPass { get; set; }
    }

    public class ManagementServiceRepositoryInfo
    {
        public string DatabaseServerInstance { get; set; }
        public string DatabaseName { get; set; }
    }

    public class CwfPluginInfo
    {
        /// <summary>By default the Dashboard is the one on this machine.</summary>
        public CwfPluginInfo()
        {
            ServerInfo = new CwfServerInfo { HostUrl = new HostUrlData { HostName = "localhost" } };
        }

        public string Instance { get; set; }
        public ManagementServiceRepositoryInfo RepositoryInfo { get; set; }
        public CwfServerInfo ServerInfo { get; set; }
    }
}

namespace Melretro.SQLsafe.CWFPlugin.Common
{
    public class InstanceRegistrationHelper
    {
        private const string ProductsPath = "/Products";

        private readonly CwfPluginInfo info;

        public InstanceRegistrationHelper(CwfPluginInfo info)
        {
            this.info = info;
        }

        /// <summary>The first product of that name registered under that display name (any display name when empty), or null.</summary>
        public Product GetSafeProduct(string productName, string instance)
        {
            return GetSafeProducts(productName, instance).FirstOrDefault();
        }

        /// <summary>The products of that name registered with the Dashboard, under that display name when one is given.</summary>
        public List<Product> GetSafeProducts(string productName, string instance)
        {
            using (var client = new WebClient())
            {
                HostUrlData host = info.ServerInfo.HostUrl;
                string credentials = info.ServerInfo.ServiceAccount + ":" + info.ServerInfo.ServiceAccountPass;
                client.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials));
                string json = client.DownloadString($"http://{host.HostName}:{host.PortNumber}{ProductsPath}");
                return JsonConvert.DeserializeObject<List<Product>>(json)
                    .Where(p => string.Equals(p.Name, productName, StringComparison.OrdinalIgnoreCase)
                                && (string.IsNullOrEmpty(instance) || string.Equals(p.Instance, instance, StringComparison.OrdinalIgnoreCase)))
                    .ToList();
            }
        }
    }
}
