/*
 * Button that opens, through Application.OpenURL, the address FollowUs gives for its Type when a
 * release gesture ends. The release handler is subscribed only while the button is enabled.
 */
using UnityEngine;
using Torvotor.TorvotorGUI;
using Torvotor.Utils;
using System;
using Torvotor.DrumsRealGame.Utils;

namespace Torvotor.DrumsRealGame.GUI
{
    public class UIFollowUsButton : UIButtonClick
    {
        public FollowUs.TypeOfFollow Type;


        protected override void OnEnable()
        {
            base.OnEnable();

            releaseGesture.Released += releaseGesture_Released;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            releaseGesture.Released -= releaseGesture_Released;
        }

        #region Events

        protected void releaseGesture_Released(object sender, EventArgs e)
        {
            // wasPanned from the base class stops a drag that ends on the button from opening the
            // link.
            if (!wasPanned)
            {
                Application.OpenURL(Utils.FollowUs.FollowUsToString(Type));
            }

        }


        #endregion
    }
}
