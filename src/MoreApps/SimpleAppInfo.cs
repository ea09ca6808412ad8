/*
 * Holds one app's name, icon sprite, link and AppInfo in a form Unity can serialize. The
 * constructor that takes an InstallerAppInfo fills only AppInfo and Icon, leaving Name and URL
 * null.
 */
using System;
using Torvotor.Api;
using Torvotor.Api.Installer;
using UnityEngine;

namespace Torvotor.MoreApps
{
    [Serializable]
    public class SimpleAppInfo
    {
        public string Name;
        public Sprite Icon;
        public string URL;
        public AppInfo AppInfo;

        public SimpleAppInfo()
        {
        }

        public SimpleAppInfo(InstallerAppInfo info)
        {
            AppInfo = info;
            Icon = info.IconSprite;
        }
    }
}
