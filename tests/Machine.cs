using System;
using System.IO;
using Installer_form_application.WizardSteps;
using Microsoft.Win32;

namespace Installer_form_application.Tests
{
    /// <summary>
    /// The Windows host the tests run on (tests/run-tests.sh gives them their own Mono registry and working folder):
    /// a clean registry with Windows' Uninstall key, the "C:\" drive, and fresh wizard settings for each test.
    /// </summary>
    public abstract class Machine : IDisposable
    {
        public const string UninstallKeyPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

        protected Machine()
        {
            // Removes the Melretro keys and every Uninstall entry, so product detection sees
            // nothing from an earlier test. Passing false skips the error when the key is absent.
            using (RegistryKey software = LocalMachine.CreateSubKey("SOFTWARE"))
            {
                software.DeleteSubKeyTree("Melretro", false);
            }
            using (RegistryKey uninstall = LocalMachine.CreateSubKey(UninstallKeyPath))
            {
                foreach (string product in uninstall.GetSubKeyNames())
                    uninstall.DeleteSubKeyTree(product);
            }
            Directory.CreateDirectory(@"C:\");
            // Runs properties' static initializer again to restore its defaults. The lines after
            // it set the fields each test relies on explicitly.
            typeof(properties).TypeInitializer.Invoke(null, null);
            properties.IsDashboardInstalledLocally = false;
            properties.installedRestServicePort = null;
            properties.AGREETOLICENSE = false;
            // This static lives on another class, which the initializer above does not reset.
            InstallationCancelStep.InstallComponent = string.Empty;
        }

        public static RegistryKey LocalMachine
        {
            // Opens a new key object on every access, so callers dispose each one.
            get { return RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64); }
        }

        /// <summary>Records a product as Windows does: its Uninstall entry and its own keys' values.</summary>
        protected static void Installed(string productCode, string displayName, string version, params string[] keyValuePaths)
        {
            using (RegistryKey product = LocalMachine.CreateSubKey(UninstallKeyPath + @"\" + productCode))
            {
                product.SetValue("DisplayName", displayName);
                product.SetValue("DisplayVersion", version);
            }
            foreach (string path in keyValuePaths)
            {
                // Each entry is "key path\name=value". For example,
                // "SOFTWARE\Melretro\X\Version=1.0" creates SOFTWARE\Melretro\X and sets Version
                // to "1.0".
                string[] parts = path.Split('=');
                int split = parts[0].LastIndexOf('\\');
                using (RegistryKey key = LocalMachine.CreateSubKey(parts[0].Substring(0, split)))
                {
                    key.SetValue(parts[0].Substring(split + 1), parts[1]);
                }
            }
        }

        public virtual void Dispose()
        {
            // Copied first, because disposing a form removes it from OpenForms while the loop
            // runs.
            foreach (System.Windows.Forms.Form form in new System.Collections.ArrayList(System.Windows.Forms.Application.OpenForms))
                form.Dispose();
        }
    }
}
