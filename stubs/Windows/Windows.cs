// Stand-in for the Windows Runtime types that LaunchFnkey calls, which only a Windows host has:
// PackageManager, Package and its Id, Launcher and LauncherOptions, with the members called only.
// The packages installed for the user are the subfolders of the folder named by the environment
// variable WINDOWSAPPS, each named by its package family name.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Windows.ApplicationModel
{
    public class PackageId
    {
        public string FamilyName { get; internal set; }
    }

    public class Package
    {
        public PackageId Id { get; internal set; }
    }
}

namespace Windows.Management.Deployment
{
    public class PackageManager
    {
        public IEnumerable<ApplicationModel.Package> FindPackagesForUser(string userSecurityId)
        {
            return Directory.GetDirectories(Environment.GetEnvironmentVariable("WINDOWSAPPS"))
                .Select(folder => new ApplicationModel.Package { Id = new ApplicationModel.PackageId { FamilyName = Path.GetFileName(folder) } })
                .ToList();
        }
    }
}

namespace Windows.System
{
    public class LauncherOptions
    {
        public bool IgnoreAppUriHandlers { get; set; }
    }

    public static class Launcher
    {
        /// <summary>
        /// Starts the URI as a process and says whether that worked.
        /// </summary>
        public static Task<bool> LaunchUriAsync(Uri uri, LauncherOptions options)
        {
            return Task.Run(() =>
            {
                try
                {
                    Process.Start(uri.ToString());
                    return true;
                }
                catch
                {
                    return false;
                }
            });
        }
    }
}
