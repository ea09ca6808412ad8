/*
 * Shows one app's name and icon in a list item and opens that app's URL when a touch release
 * gesture fires on the item. Setting SimpleAppInfo finds and fills the text and icon children on
 * first use, so Icon and ChangeAlphaSprite need it set first; Awake finds the light child.
 */
using System;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.UI;

namespace Torvotor.MoreApps
{
    public class MoreAppsItem : MonoBehaviour
    {
        ReleaseGesture _releaseGesture;
        SimpleAppInfo simpleAppInfo;
        Torvotor.Api.AppInfo appInfo;

        Text _name;
        SpriteRenderer icon;
        SpriteRenderer light;


        /// <summary>
        /// Finds the first ReleaseGesture on this object or its children once and caches it, so
        /// OnEnable and OnDisable work on the same instance.
        /// </summary>
        ReleaseGesture releaseGesture
        {
            get
            {
                if (_releaseGesture == null)
                {
                    _releaseGesture = GetComponentInChildren<ReleaseGesture>();
                }
                return _releaseGesture;
            }
        }

        public SimpleAppInfo SimpleAppInfo
        {
            get
            {
                return simpleAppInfo;
            }

            set
            {
                simpleAppInfo = value;

                if(_name == null)
                {
                    _name = transform.Find("App/AppName/Text").GetComponent<Text>();
                }
                if(icon == null)
                {
                    icon = transform.Find("App/Icon").GetComponent<SpriteRenderer>();
                }

                _name.text = simpleAppInfo.Name;
                icon.sprite = simpleAppInfo.Icon;
            }
        }

        public Sprite Icon
        {
            get
            {
                return icon.sprite;
            }
            set
            {
                icon.sprite = value;
            }
        }

        private void Awake()
        {
            light = transform.Find("App/Icon/Light").GetComponent<SpriteRenderer>();
        }

        private void OnEnable()
        {
            releaseGesture.Released += releaseGesture_Released;
        }

        private void OnDisable()
        {
            // Unsubscribing here keeps a re-enabled item from getting the handler twice.
            releaseGesture.Released -= releaseGesture_Released;
        }

        public void ChangeAlphaSprite(Color newColor)
        {
            icon.color = newColor;
            // Color is a struct, so only the light gets the halved alpha: an alpha of 0.8 leaves
            // the icon at 0.8 and sets the light to 0.4.
            newColor.a = newColor.a / 2f;
            light.color = newColor;
        }

        private void releaseGesture_Released(object sender, EventArgs e)
        {
            Application.OpenURL(this.SimpleAppInfo.URL);
        }
    }
}
