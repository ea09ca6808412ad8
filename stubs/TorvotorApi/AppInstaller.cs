// Stand-in for the cross-promotion client's app list (Torvotor.Api.Installer): never ready, no apps.
using System;
using System.Collections.Generic;

namespace Torvotor.Api.Installer
{
    public enum Errors
    {
        TIME_OUT,
        UNKNOWN,
        XML_PARSE
    }

    public class AppInstaller
    {
        private readonly Dictionary<string, InstallerAppInfo> apps = new Dictionary<string, InstallerAppInfo>();

        public bool IsReady
        {
            get { return false; }
        }

        public Action OnInstallerReady { get; set; }

        public Action<Errors> OnError { get; set; }

        public Dictionary<string, InstallerAppInfo> Apps
        {
            get { return apps; }
        }
    }

    public class InstallerAppInfo : AppInfo
    {
        private EventHandler iconWasLoaded;

        // Raised when the icon has loaded; with no server it never is.
        public event EventHandler OnIconWasLoaded
        {
            add { iconWasLoaded += value; }
            remove { iconWasLoaded -= value; }
        }
    }
}
