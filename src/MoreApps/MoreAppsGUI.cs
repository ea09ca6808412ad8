/*
 * Fills the arc list on the more-apps screen with one item per app. Apps come from the installer
 * when it is ready, or once its ready callback fires. Each icon loads in the background and raises
 * OnIconWasLoaded, and RefreshList then updates every item showing that app. A watchdog waits 3
 * seconds and, if the list still holds zero or one child, detaches the installer callbacks and
 * fills the list from DefaultApps. Escape closes the settings panel when it is open and otherwise
 * loads the main menu.
 */
using Torvotor.Api;
using Torvotor.Api.Installer;
using Torvotor.DrumsRealGame.Game;
using Torvotor.DrumsRealGame.Popups;
using Torvotor.MoreApps.GUI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Torvotor.MoreApps
{
    public class MoreAppsGUI : MonoBehaviour
    {
        const string PREFAB_PATH = "Prefabs/App";
        const int ICON_SIZE = 300;

        MoreAppsItem prefab;
        TorvotorApi torvotorApi;
        AppInstaller appInstaller;
        List<MoreAppsItem> itemsList;
        List<SimpleAppInfo> apps;
        SettingsPanel settingsPanel;
        
        public Action onGenerateListStart;
        public Action onGenerateListEnd;

        MoreAppsItem Prefab
        {
            get
            {
                if (prefab == null)
                {
                    // Loaded from a Resources folder once and kept for every later instantiation.
                    prefab = Resources.Load<MoreAppsItem>(PREFAB_PATH);
                }
                return prefab;
            }
        }
        private MoreAppsArcHorizontalList list;
        
        private void Awake()
        {
            torvotorApi = TorvotorApi.Instance;
            appInstaller = torvotorApi.Installer;
            settingsPanel = FindObjectOfType<SettingsPanel>();

            list = FindObjectOfType<MoreAppsArcHorizontalList>();
            // The watchdog starts before the installer check, so it runs whether or not the
            // installer is ready.
            StartCoroutine(checkListItems());

            if (appInstaller.IsReady)
            {
                initAppInfo();
            }
            else
            {
                // Plain assignment replaces any callback set earlier instead of adding to it.
                appInstaller.OnInstallerReady = CampaignerReady;
                appInstaller.OnError = CampaignerError;
            }

            GleyPlugins.Torvotor.AdsManager.Instance.ShowBanner();
        }

        private void OnDestroy()
        {
            // Detaches the installer callbacks and icon handlers so none of them run on this
            // destroyed object.
            prepareToGenerateDefaultList();
            foreach (InstallerAppInfo item in appInstaller.Apps.Values)
            {
                item.OnIconWasLoaded -= AppInstaller_OnImageLoaded;
            }
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                BackAction();
            }
        }

        private void BackAction()
        {
            if(settingsPanel.IsActive)
            {
                settingsPanel.Hide();
                return;
            }
            GameManager.Instance.LoadMainMenu();
        }

        private void CampaignerError(Errors obj)
        {
            switch (obj)
            {
                case Errors.TIME_OUT:
                case Errors.UNKNOWN:
                case Errors.XML_PARSE:                    
                default:
                    break;
            }          
        }

        private void CampaignerReady()
        {
            initAppInfo();
        }

        private void generateDefaultList()
        {
            apps = new List<SimpleAppInfo>(FindObjectOfType<DefaultApps>().Apps);
            StartCoroutine(createListAsync());
        }

        private void CreateList()
        {
            // Returns when the list already has children, so repeated calls do not add duplicates.
            if(list.ListChildCounts != 0)
            {
                return;
            }
            StartCoroutine(createListAsync());
        }

        private void initAppInfo()
        {
            apps = new List<SimpleAppInfo>();

            foreach (InstallerAppInfo item in appInstaller.Apps.Values)
            {
                // Removing before adding leaves exactly one subscription per app, even though
                // initAppInfo runs again at the end of createListAsync.
                item.OnIconWasLoaded -= AppInstaller_OnImageLoaded;
                item.OnIconWasLoaded += AppInstaller_OnImageLoaded;
                torvotorApi.LoadIcon(item, ICON_SIZE);
                
                apps.Add(new SimpleAppInfo(item));
            }
            CreateList();
        }

        private void AppInstaller_OnImageLoaded(object sender, EventArgs e)
        {
            if(sender != null)
            {
                RefreshList(sender as AppInfo);
            }            
        }

        private void RefreshList(AppInfo appInfo)
        {           
            // Matches AppInfo by reference; itemsList is created in createListAsync.
            List<MoreAppsItem> items = itemsList.FindAll(p => p.SimpleAppInfo.AppInfo == appInfo);

            foreach (MoreAppsItem item in items)
            {
                SetIconSprite(appInfo, item);
            }
        }

        private void SetIconSprite(AppInfo appInfo, MoreAppsItem item)
        {           
            if(item != null)
            {
                item.Icon = appInfo.IconSprite;
            }
        }

        private void prepareToGenerateDefaultList()
        {
            appInstaller.OnInstallerReady = null;
            appInstaller.OnError = null;
        }

        private IEnumerator createListAsync()
        {
            itemsList = new List<MoreAppsItem>();
            list.ClearList();

            foreach (var item in apps)
            {
                MoreAppsItem app = Instantiate(Prefab);
                app.SimpleAppInfo = item;
                list.AddElementToList(app.transform);
                itemsList.Add(app);
                yield return new WaitForEndOfFrame();
            }

            // Two apps give four items, and zero apps add nothing. A single app is not doubled,
            // and three or more are added once.
            if((list.ListChildCounts < 3) && list.ListChildCounts != 1)
            {
                foreach (var item in apps)
                {
                    MoreAppsItem app = Instantiate(Prefab);
                    app.SimpleAppInfo = item;
                    list.AddElementToList(app.transform);
                    itemsList.Add(app);
                    yield return new WaitForEndOfFrame();
                }
            }

            yield return new WaitForSeconds(0.5f);

            // Runs after a short wait so the list measures and splits the items once they are in
            // place.
            list.RebuildList();

            if(onGenerateListEnd != null)
            {
                onGenerateListEnd();
            }

            // Rebuilds apps from the installer and requests the icons again. CreateList then
            // returns at once because the list now has children.
            initAppInfo();
        }

        private IEnumerator checkListItems()
        {
            if (onGenerateListStart != null)
            {
                onGenerateListStart();
            }
            
            yield return new WaitForSeconds(3f);

            // Zero or one child after 3 seconds switches the screen to the default app list.
            if(list.ListChildCounts == 0 || list.ListChildCounts == 1)
            {
                prepareToGenerateDefaultList();
                generateDefaultList();
            }
        }
    }
}
