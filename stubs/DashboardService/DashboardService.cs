// Stand-in for MELRETRO Dashboard's core services REST API: status and product registration over HTTP with basic authentication (stubs/, not product code)
//
// Run: mono DashboardService.exe <port> <user> <password> [<version> [<products file>]]
//   GET  /Status                                   200 {"Version":"<version>"} (version 4.6.0.9 by default)
//   GET  /Products                                 200 [products]
//   GET  /Products/IsAvailable?name=..&instance=.. 200 true when no product of that name has that display name
//   POST /Products[?upgrade=true]                  201 new product; an existing one: 200 upgraded, or 409 without upgrade
// Every request needs the user (case-insensitive) and password, else 401; anything else is 404.
// The products are kept in the products file (read at start, written after each change) when one is given.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;
using PluginCommon;

namespace DashboardService
{
    public static class Program
    {
        private static string user, password, version = "4.6.0.9", productsFile;
        private static List<Product> products = new List<Product>();

        private static int Main(string[] args)
        {
            if (args.Length < 3 || args.Length > 5 || !int.TryParse(args[0], out int port))
            {
                Console.Error.WriteLine("usage: DashboardService.exe <port> <user> <password> [<version> [<products file>]]");
                return 2;
            }
            user = args[1];
            password = args[2];
            if (args.Length > 3)
                version = args[3];
            if (args.Length > 4)
            {
                productsFile = args[4];
                if (File.Exists(productsFile))
                    products = JsonConvert.DeserializeObject<List<Product>>(File.ReadAllText(productsFile)) ?? new List<Product>();
            }
            if (port == 0)
                port = FreePort();

            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Prefixes.Add($"http://localhost:{port}/");
            listener.Start();
            Console.WriteLine("listening on 127.0.0.1:" + port);
            Console.Out.Flush();
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Serve(context.Request, context.Response);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex.Message);
                    context.Response.StatusCode = 400;
                }
                context.Response.Close();
            }
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private static void Serve(HttpListenerRequest request, HttpListenerResponse response)
        {
            if (!Authorized(request.Headers["Authorization"]))
            {
                response.AddHeader("WWW-Authenticate", "Basic realm=\"Dashboard\"");
                response.StatusCode = 401;
                return;
            }
            string path = request.Url.AbsolutePath.TrimEnd('/');
            string method = request.HttpMethod;
            if (method == "GET" && Is(path, "/Status"))
                Reply(response, 200, new { Version = version });
            else if (method == "GET" && Is(path, "/Products"))
                Reply(response, 200, products);
            else if (method == "GET" && Is(path, "/Products/IsAvailable"))
                Reply(response, 200, Find(request.QueryString["name"], request.QueryString["instance"]) == null);
            else if (method == "POST" && Is(path, "/Products"))
                Register(request, response);
            else
                response.StatusCode = 404;
        }

        private static void Register(HttpListenerRequest request, HttpListenerResponse response)
        {
            Product product;
            using (var reader = new StreamReader(request.InputStream, request.ContentEncoding))
                product = JsonConvert.DeserializeObject<Product>(reader.ReadToEnd());
            Product existing = Find(product.Name, product.Instance);
            if (existing == null)
            {
                product.Id = products.Count == 0 ? 1 : products.Max(p => p.Id) + 1;
                products.Add(product);
                Save();
                Reply(response, 201, product);
            }
            else if (string.Equals(request.QueryString["upgrade"], "true", StringComparison.OrdinalIgnoreCase))
            {
                existing.Version = product.Version;
                existing.Location = product.Location;
                existing.Port = product.Port;
                Save();
                Reply(response, 200, existing);
            }
            else
            {
                response.StatusCode = 409;
            }
        }

        private static bool Authorized(string header)
        {
            if (header == null || !header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
                return false;
            string credentials;
            try
            {
                credentials = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim()));
            }
            catch (FormatException)
            {
                return false;
            }
            int colon = credentials.IndexOf(':');
            return colon >= 0 && string.Equals(credentials.Substring(0, colon), user, StringComparison.OrdinalIgnoreCase)
                   && credentials.Substring(colon + 1) == password;
        }

        private static Product Find(string name, string instance)
        {
            return products.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)
                                                && string.Equals(p.Instance, instance, StringComparison.OrdinalIgnoreCase));
        }

        private static bool Is(string path, string expected)
        {
            return string.Equals(path, expected, StringComparison.OrdinalIgnoreCase);
        }

        private static void Reply(HttpListenerResponse response, int status, object body)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body));
            response.StatusCode = status;
            response.ContentType = "application/json; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        private static void Save()
        {
            if (productsFile != null)
                File.WriteAllText(productsFile, JsonConvert.SerializeObject(products, Formatting.Indented));
        }
    }
}
