// Stand-in for TouchScript's PressGesture (raised by TouchScript.Touches).
using System;

namespace TouchScript.Gestures
{
    public class PressGesture : Gesture
    {
        public event EventHandler<EventArgs> Pressed;

        internal void RaisePressed()
        {
            if (CanReceive && Pressed != null)
            {
                Pressed(this, EventArgs.Empty);
            }
        }
    }
}
