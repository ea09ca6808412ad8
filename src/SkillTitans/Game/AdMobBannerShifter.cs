/*
 * Moves its object up by the ad banner's height, in main-camera units, each time ResetPosition
 * runs. The shift adds to the current position, so repeated calls keep moving it up.
 */
using GleyPlugins.Torvotor;
using UnityEngine;

namespace Torvotor.SkillTitans.Game
{
    public class AdMobBannerShifter : MonoBehaviour
    {
        public void ResetPosition()
        {
            Vector3 position = transform.position;
            position.y += AdsManager.Instance.GetBannerHeightMainCameraUnits();
            transform.position = position;
        }
    }
}
