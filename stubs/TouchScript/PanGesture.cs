// Stand-in for TouchScript's PanGesture (raised by TouchScript.Touches).
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
    public class PanGesture : Gesture
    {
        private Vector3 localDeltaPosition;

        public event EventHandler<EventArgs> PanStarted;
        public event EventHandler<EventArgs> Panned;
        public event EventHandler<EventArgs> PanCompleted;

        public Vector3 LocalDeltaPosition
        {
            get { return localDeltaPosition; }
        }

        internal void RaisePanStarted()
        {
            localDeltaPosition = Vector3.zero;
            Raise(PanStarted);
        }

        internal void RaisePanned(Vector3 delta)
        {
            // The whole given delta arrives in one Panned step, unlike TouchScript, which reports
            // movement frame by frame.
            localDeltaPosition = delta;
            Raise(Panned);
        }

        internal void RaisePanCompleted()
        {
            Raise(PanCompleted);
        }

        private void Raise(EventHandler<EventArgs> handler)
        {
            if (CanReceive && handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
