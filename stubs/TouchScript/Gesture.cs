// Stand-in for TouchScript's Gesture base component (touches come from TouchScript.Touches).
using System.Collections.Generic;
using TouchScript.Hit;
using UnityEngine;

namespace TouchScript.Gestures
{
    public abstract class Gesture : MonoBehaviour
    {
        // The hit of the touch being delivered; set by Touches while it raises gesture events.
        internal static ITouchHit CurrentHit;

        private bool ignoreChildren;
        private Gesture requireGestureToFail;
        private List<Gesture> friendlyGestures = new List<Gesture>();

        public bool IgnoreChildren
        {
            get { return ignoreChildren; }
            set { ignoreChildren = value; }
        }

        public Gesture RequireGestureToFail
        {
            get { return requireGestureToFail; }
            set { requireGestureToFail = value; }
        }

        public void AddFriendlyGesture(Gesture gesture)
        {
            if (gesture == null || gesture == this)
            {
                return;
            }
            if (!friendlyGestures.Contains(gesture))
            {
                friendlyGestures.Add(gesture);
            }
            if (!gesture.friendlyGestures.Contains(this))
            {
                gesture.friendlyGestures.Add(this);
            }
        }

        internal bool IsFriendly(Gesture gesture)
        {
            return friendlyGestures.Contains(gesture);
        }

        public bool GetTargetHitResult(out ITouchHit hit)
        {
            // This gives the shared hit of whichever touch is being delivered, while TouchScript
            // raycasts at the gesture's own screen position.
            hit = CurrentHit;
            return hit != null;
        }

        internal bool CanReceive
        {
            get { return this != null && isActiveAndEnabled; }
        }
    }
}
