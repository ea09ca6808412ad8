// Stand-in for TouchScript's ReleaseGesture (raised by TouchScript.Touches).
using System;

namespace TouchScript.Gestures
{
    public class ReleaseGesture : Gesture
    {
        public event EventHandler<EventArgs> Released;

        internal void RaiseReleased()
        {
            if (CanReceive && Released != null)
            {
                Released(this, EventArgs.Empty);
            }
        }
    }
}
