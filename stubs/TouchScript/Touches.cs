// Stand-in for the phone's touch screen feeding TouchScript: the host's taps and pans on an object.
using System.Collections.Generic;
using TouchScript.Gestures;
using TouchScript.Hit;
using UnityEngine;

namespace TouchScript
{
    /// <summary>
    /// Each tap or pan fires all its gesture events within one call, with no frames between them,
    /// whereas TouchScript recognises gestures from pointer input over frames.
    /// </summary>
    public static class Touches
    {
        // Press then release on target. False if the object takes no touch.
        public static bool Tap(GameObject target)
        {
            if (!TakesTouch(target))
            {
                return false;
            }
            List<PressGesture> presses = Collect<PressGesture>(target);
            List<ReleaseGesture> releases = Collect<ReleaseGesture>(target);
            Gesture.CurrentHit = new TouchHit2D(target.transform);
            try
            {
                foreach (PressGesture press in presses)
                {
                    press.RaisePressed();
                }
                foreach (ReleaseGesture release in releases)
                {
                    release.RaiseReleased();
                }
            }
            finally
            {
                Gesture.CurrentHit = null;
            }
            return true;
        }

        // Press, pan by (dx, 0, 0), release. The nearest pan gesture pans, with those friendly to it;
        // a release gesture that requires a panned gesture to fail does not fire.
        public static bool Pan(GameObject target, float dx)
        {
            if (!TakesTouch(target))
            {
                return false;
            }
            List<PressGesture> presses = Collect<PressGesture>(target);
            List<ReleaseGesture> releases = Collect<ReleaseGesture>(target);
            List<PanGesture> pans = new List<PanGesture>();
            foreach (PanGesture pan in Collect<PanGesture>(target))
            {
                if (pan.CanReceive && (pans.Count == 0 || pans[0].IsFriendly(pan)))
                {
                    pans.Add(pan);
                }
            }
            Gesture.CurrentHit = new TouchHit2D(target.transform);
            try
            {
                foreach (PressGesture press in presses)
                {
                    press.RaisePressed();
                }
                foreach (PanGesture pan in pans)
                {
                    pan.RaisePanStarted();
                }
                foreach (PanGesture pan in pans)
                {
                    pan.RaisePanned(new Vector3(dx, 0, 0));
                }
                foreach (PanGesture pan in pans)
                {
                    pan.RaisePanCompleted();
                }
                foreach (ReleaseGesture release in releases)
                {
                    PanGesture required = release.RequireGestureToFail as PanGesture;
                    if (required == null || !pans.Contains(required))
                    {
                        release.RaiseReleased();
                    }
                }
            }
            finally
            {
                Gesture.CurrentHit = null;
            }
            return true;
        }

        // Whether the object can be touched: active in hierarchy, not scaled to nothing, and its Collider2D (if any) enabled.
        public static bool TakesTouch(GameObject target)
        {
            if (target == null || !target.activeInHierarchy)
            {
                return false;
            }
            Vector3 scale = target.transform.lossyScale;
            if (scale.x == 0f || scale.y == 0f)
            {
                return false;
            }
            Collider2D collider = target.GetComponent<Collider2D>();
            return collider == null || collider.enabled;
        }

        // The gestures of type T on target, then on its ancestors whose IgnoreChildren is false.
        private static List<T> Collect<T>(GameObject target) where T : Gesture
        {
            List<T> list = new List<T>();
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                T gesture = t.GetComponent<T>();
                if (gesture != null && (t == target.transform || !gesture.IgnoreChildren))
                {
                    list.Add(gesture);
                }
            }
            return list;
        }
    }
}
