// Stand-in for the maker's cross-promotion server client (Torvotor.Api): there is no server.
using Torvotor.Api.Installer;
using UnityEngine;

namespace Torvotor.Api
{
    public class TorvotorApi
    {
        private static TorvotorApi instance;

        private readonly AppInstaller installer = new AppInstaller();

        public static TorvotorApi Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TorvotorApi();
                }
                return instance;
            }
        }

        public AppInstaller Installer
        {
            get { return installer; }
        }

        // No server: no icon ever loads.
        public void LoadIcon(InstallerAppInfo app, int size)
        {
        }
    }

    public class AppInfo
    {
        public Sprite IconSprite { get; private set; }
    }
}
