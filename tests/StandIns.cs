/*
 * Starts servers built under stubs/ as mono child processes for the tests and learns which port
 * each one listens on. The base constructor runs the executable with 0 as its first argument, then
 * reads the port from the first line the server prints. If no such line arrives within 30 seconds,
 * it kills the process. Dispose kills the process and waits for it to exit. Each subclass owns one
 * file that it deletes after the process is gone: the SQL Server class uses a temp copy of the
 * repository data, and the Dashboard class uses a fresh temp products file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;

namespace Installer_form_application.Tests
{
    /// <summary>A stand-in server from stubs/ (built by tests/run-tests.sh), run with mono on a free port until disposed.</summary>
    public abstract class StandIn : IDisposable
    {
        public readonly int Port;
        private readonly Process process;

        protected StandIn(string exe, string arguments)
        {
            exe = Path.Combine(RepositoryRoot, "stubs", exe);
            if (!File.Exists(exe))
                throw new FileNotFoundException("Build the stand-in first (tests/run-tests.sh does): " + exe, exe);
            // UseShellExecute must be false for standard output to be redirected, and the
            // constructor needs that output to learn the port.
            process = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" 0 {arguments}") { UseShellExecute = false, RedirectStandardOutput = true });
            // ReadLine blocks until the server prints, so it runs on a task that the 30-second
            // wait below can abandon.
            Task<string> line = Task.Run(() => process.StandardOutput.ReadLine());
            if (!line.Wait(TimeSpan.FromSeconds(30)) || line.Result == null || !line.Result.StartsWith("listening on 127.0.0.1:"))
            {
                // Killing the process before throwing means a failed start leaves no server
                // running.
                Dispose();
                throw new InvalidOperationException(exe + " did not start: " + (line.IsCompleted ? line.Result : "no answer"));
            }
            Port = int.Parse(line.Result.Substring(line.Result.LastIndexOf(':') + 1));
        }

        public static string RepositoryRoot
        {
            get
            {
                string root = Path.GetDirectoryName(typeof(StandIn).Assembly.Location);
                // Walks up from the test assembly's folder one directory at a time until the
                // project file appears. Above the drive root GetDirectoryName returns null, which
                // ends the search with an error.
                while (!File.Exists(Path.Combine(root, "SQLSafeCWFInstaller.csproj")))
                    root = Path.GetDirectoryName(root) ?? throw new InvalidOperationException("No SQLSafeCWFInstaller.csproj above the tests.");
                return root;
            }
        }

        public virtual void Dispose()
        {
            // Kill is called only while the process is still running, because killing an exited
            // process throws. WaitForExit then makes sure it is gone before subclasses delete
            // files it may hold open.
            if (!process.HasExited)
                process.Kill();
            process.WaitForExit();
            process.Dispose();
        }
    }

    /// <summary>The SQL Server stand-in (stubs/SqlServer) serving a copy of tests/repository-data.txt.</summary>
    public sealed class SqlServerStandIn : StandIn
    {
        public const string User = "sa";
        public const string Password = "SafePassw0rd!";
        private readonly string dataFile;

        public SqlServerStandIn() : this(CopyOf(Path.Combine(RepositoryRoot, "tests", "repository-data.txt")))
        {
        }

        private SqlServerStandIn(string dataFile) : base(@"SqlServer/bin/Debug/SqlServerStandIn.exe", $"\"{dataFile}\"")
        {
            this.dataFile = dataFile;
        }

        /// <summary>The instance name the wizard reaches it by.</summary>
        public string Instance
        {
            get { return "127.0.0.1," + Port; }
        }

        private static string CopyOf(string file)
        {
            string copy = Path.GetTempFileName();
            File.Copy(file, copy, true);
            return copy;
        }

        public override void Dispose()
        {
            // The base disposal runs first so the server has exited before its data copy is
            // deleted.
            base.Dispose();
            File.Delete(dataFile);
        }
    }

    /// <summary>The Dashboard's REST service stand-in (stubs/DashboardService), keeping its products in a temp file.</summary>
    public sealed class DashboardServiceStandIn : StandIn
    {
        public const string User = @"DOMAIN\admin", Password = "secret";
        public readonly string ProductsFile;

        public DashboardServiceStandIn() : this(Constants.DashboardVersionForSafeRegistration)
        {
        }

        /// <summary>
        /// A new GUID in the file name gives every instance its own products file, so servers
        /// running at the same time never share one.
        /// </summary>
        internal DashboardServiceStandIn(string version) : this(version, Path.Combine(Path.GetTempPath(), "dashboard-" + Guid.NewGuid() + ".json"))
        {
        }

        private DashboardServiceStandIn(string version, string productsFile)
            : base(@"DashboardService/bin/Debug/DashboardService.exe", $"\"{User}\" {Password} {version} \"{productsFile}\"")
        {
            ProductsFile = productsFile;
        }

        public override void Dispose()
        {
            base.Dispose();
            File.Delete(ProductsFile);
        }
    }
}
