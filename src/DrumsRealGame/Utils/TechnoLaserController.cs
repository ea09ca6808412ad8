/*
 * Registers eight named child laser containers with the base animation controller and sets the
 * controller's time range from 1 to 1.5 seconds.
 */
using UnityEngine;

namespace Torvotor.DrumsRealGame.Utils
{
    public class TechnoLaserController : BaseAnimationController
    {
        private Transform laser;
        private Transform laser1;
        private Transform laser2;
        private Transform laser3;
        private Transform laser4;
        private Transform laser5;
        private Transform laser6;
        private Transform laser7;

        private void Awake()
        {
            // Find with a plain name searches only direct children. A missing child returns null,
            // and that null is still added to transformList.
            laser = transform.Find("LaserContainer");
            laser1 = transform.Find("LaserContainer1");
            laser2 = transform.Find("LaserContainer2");
            laser3 = transform.Find("LaserContainer3");
            laser4 = transform.Find("LaserContainer4");
            laser5 = transform.Find("LaserContainer5");
            laser6 = transform.Find("LaserContainer6");
            laser7 = transform.Find("LaserContainer7");

            // The list keeps this insertion order, the unnumbered container first and then 1
            // through 7.
            transformList.Add(laser);
            transformList.Add(laser1);
            transformList.Add(laser2);
            transformList.Add(laser3);
            transformList.Add(laser4);
            transformList.Add(laser5);
            transformList.Add(laser6);
            transformList.Add(laser7);

            // Set in Awake, so these values replace any values the base fields held before Awake.
            minTime = 1f;
            maxTime = 1.5f;
        }

    }
}
