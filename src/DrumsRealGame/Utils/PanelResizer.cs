/*
 * Keeps a panel's UI rects clear of an ad banner and sizes its scroll content. Child objects are
 * found lazily by fixed paths under Canvas/Panel/List and cached once found. Awake caches the
 * subclass's RTransforms list and subscribes to Settings.OnDisableAds. OnEnable pushes each rect's
 * top edge down by the banner height when a banner may show, and DisableAds puts that edge back at
 * zero.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Torvotor.DrumsRealGame.Game;

namespace Torvotor.DrumsRealGame.Utils
{
    public abstract class PanelResizer : MonoBehaviour
    {
        private const float MARGIN = 2f;

        private List<RectTransform> rTransforms;

        private Canvas canvas;
        private RectTransform panel;
        private ScrollRect list;
        private Transform viewport;
        private Transform content;

        /// <summary>
        /// Read once in Awake; both the banner offset and the ad removal act on the list returned
        /// here.
        /// </summary>
        protected abstract List<RectTransform> RTransforms { get; }
        protected Canvas Canvas
        {
            get
            {
                // Unity's overloaded null check also repeats the lookup if the cached component
                // was destroyed.
                if (canvas == null)
                {
                    canvas = transform.Find("Canvas").GetComponent<Canvas>();
                }
                return canvas;
            }
        }
        protected RectTransform Panel
        {
            get
            {
                if (panel == null)
                {
                    panel = transform.Find("Canvas/Panel").GetComponent<RectTransform>();
                }
                return panel;
            }
        }
        protected ScrollRect List
        {
            get
            {
                if (list == null)
                {
                    list = transform.Find("Canvas/Panel/List").GetComponent<ScrollRect>();
                }
                return list;
            }
        }
        protected Transform Viewport
        {
            get
            {
                if (viewport == null)
                {
                    viewport = transform.Find("Canvas/Panel/List/Viewport");
                }
                return viewport;
            }
        }
        protected Transform Content
        {
            get
            {
                if (content == null)
                {
                    content = transform.Find("Canvas/Panel/List/Viewport/Content");
                }
                return content;
            }
        }

        protected void Awake()
        {
            Settings.OnDisableAds += DisableAds;

            // Cached here because OnEnable and the ads event use rTransforms, and Unity runs Awake
            // before OnEnable.
            rTransforms = RTransforms;
        }

        private void OnDestroy()
        {
            // Unsubscribing keeps the static event from calling into a destroyed panel.
            Settings.OnDisableAds -= DisableAds;
        }

        /// <summary>
        /// Each element counts twice its height. For example, 3 elements of 50 give 300, and with a
        /// 500-high panel the result is -200, shrinking the content to fit. By contrast, 10
        /// elements give 1000 and leave 500 of extra scroll room. The x value keeps the content's
        /// current width.
        /// </summary>
        protected Vector2 CountContentSize(int elementCount, float elementHeight)
        {
            if (elementCount == 0)
            {
                Debug.Log("EMPTY");
                // With no elements the width is fixed at 800 and the height is minus the whole
                // panel height.
                return new Vector2(800, -Panel.rect.height);
            }

            var scrollSize = Content.GetComponent<RectTransform>().sizeDelta;
            var size = elementCount * elementHeight * 2;
            if (size < Mathf.Abs(Panel.rect.height))
            {
                scrollSize.y = -(Panel.rect.height - size);
            }
            else
            {
                scrollSize.y = size - Panel.rect.height;
            }

            return scrollSize;
        }

        private void DisableAds()
        {
            foreach (RectTransform rTransform in rTransforms)
            {
                // A zero top offset lets the rect reach its parent's top edge again.
                rTransform.offsetMax = new Vector2(rTransform.offsetMax.x, 0);
            }
        }

        private void OnEnable()
        {
            if (GleyPlugins.Torvotor.AdsManager.AllowToShowBanner)
                OnBannerLoaded();
        }

        private void OnBannerLoaded()
        {
            foreach (RectTransform rTransform in rTransforms)
            {
                // Banner height minus 3 is scaled by 600 over Screen.height, so a 103 px banner on
                // a 1200 px screen gives an offset of -50.
                rTransform.offsetMax = new Vector2(rTransform.offsetMax.x,
                    -((GleyPlugins.Torvotor.AdsManager.Instance.GetBannerHeightPx() - 3f) * 600 / Screen.height));
            }
        }
    }
}
