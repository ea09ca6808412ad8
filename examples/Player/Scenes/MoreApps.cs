using Torvotor.MoreApps;
using Torvotor.MoreApps.GUI;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        const string MoreAppsStoreLink = "https://play.google.com/store/apps/details?id=";

        // MoreAppsScene: camera, settings panel, the arc list (its first child holds the items),
        // MoreAppsGUI, DefaultApps with the maker's apps, a back button.
        static void BuildMoreApps()
        {
            Shared.Camera();
            Shared.SettingsPanel(null);

            Kit.Text("Title", null, "More apps").transform.position = new Vector3(0f, 4f, 0f);

            MoreAppsArcHorizontalList list = Kit.Add<MoreAppsArcHorizontalList>("AppsList");
            list.arcListStyle = MoreAppsArcHorizontalList.ArcListStyle.MIDDLE;
            list.GetComponent<BoxCollider2D>().size = new Vector2(17.8f, 6f);
            Kit.Obj("List", list.transform);

            Kit.Add<MoreAppsGUI>("MoreAppsGUI");

            DefaultApps defaults = Kit.Add<DefaultApps>("DefaultApps");
            defaults.Apps = new SimpleAppInfo[]
            {
                MoreAppsApp("Real Piano", "pl.torvotor.pianomusicgame"),
                MoreAppsApp("Real Guitar", "pl.torvotor.realguitargame"),
                MoreAppsApp("Real Drum Pads", "pl.torvotor.drumpadsgame"),
                MoreAppsApp("Real Xylophone", "pl.torvotor.xylophonegame"),
                MoreAppsApp("Real Bass", "pl.torvotor.realbassgame")
            };

            OthersBackButton();
        }

        static SimpleAppInfo MoreAppsApp(string name, string id)
        {
            return new SimpleAppInfo { Name = name, Icon = new Sprite { name = name }, URL = MoreAppsStoreLink + id };
        }

        // Prefabs/App: MoreAppsItem looks up App/AppName/Text, App/Icon and App/Icon/Light; its
        // touches come to the App tile (a MoreAppsButton, whose release waits for its pan to fail).
        static GameObject BuildAppPrefab()
        {
            GameObject root = Kit.Add<MoreAppsItem>("App").gameObject;
            MoreAppsButton tile = Kit.Add<MoreAppsButton>("App", root.transform);
            tile.GetComponent<BoxCollider2D>().size = new Vector2(3f, 3f);
            Kit.Text("Text", Kit.Add<Canvas>("AppName", tile.transform).transform);
            SpriteRenderer icon = Kit.Add<SpriteRenderer>("Icon", tile.transform);
            Kit.Add<SpriteRenderer>("Light", icon.transform);
            return root;
        }
    }
}
