/*
 * Play button whose touch area is resized whenever the settings panel raises OnShow. It is
 * subscribed only while the button is enabled.
 */
using Torvotor.DrumsRealGame.Popups;
using Torvotor.TorvotorGUI;
using UnityEngine;

namespace Torvotor.DrumsRealGame.GUI
{
    public class UIPlayButton : UIButtonClick
    {
        protected override void OnEnable()
        {
            base.OnEnable();

            SettingsPanel.OnShow += UpdateColliderSize;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            SettingsPanel.OnShow -= UpdateColliderSize;
        }

        #region Events

        private void UpdateColliderSize(bool isSmall)
        {
            // The small box spans x from -0.5 to 2.5 (centre 1, width 3), against -2.5 to 2.5 for
            // the full box, so only the left part is removed. The height stays 5.
            if (isSmall)
            {
                GetComponent<BoxCollider2D>().offset = new Vector2(1f, 0f);
                GetComponent<BoxCollider2D>().size = new Vector2(3f, 5f);
            }
            else
            {
                GetComponent<BoxCollider2D>().offset = new Vector2(0f, 0f);
                GetComponent<BoxCollider2D>().size = new Vector2(5f, 5f);
            }
        }

        #endregion
    }
}
