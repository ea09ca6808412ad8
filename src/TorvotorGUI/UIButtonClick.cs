/*
 * Turns TouchScript press, pan and release gestures into one click. A press clears the pan flag. A
 * pan over the button sets the flag and disables the pan gesture. A 2D release on the button
 * raises the shared ButtonClicked event only when no pan happened. Listeners are attached in
 * OnEnable and removed in OnDisable, and both rely on the gestures Awake has fetched. A release
 * whose hit is not 2D re-enables panning without a click.
 */
using UnityEngine;
using Torvotor.TorvotorGUI;

using TouchScript.Gestures;
using TouchScript.Hit;

namespace Torvotor.TorvotorGUI
{
    /// <summary>
    /// Unity adds the three gestures when this component is added, so the GetComponent calls in
    /// Awake find them.
    /// </summary>
    [RequireComponent(typeof(PressGesture)), RequireComponent(typeof(ReleaseGesture)), RequireComponent(typeof(PanGesture))]
    public class UIButtonClick : UIBaseButton
    {
        #region privates
        protected PressGesture pressGesture;
        protected ReleaseGesture releaseGesture;
        protected PanGesture panGesture;
        /// <summary>
        /// Set to false on press, set to true on any pan, and read on release to decide whether to
        /// click.
        /// </summary>
        protected bool wasPanned = false;

        private Collider2D _collider;
        #endregion

        #region Properties
        public Collider2D Collider
        {
            // Looks up and caches the collider on first access. If there is none, the lookup
            // repeats on every access.
            get { return _collider == null ? _collider = GetComponent<Collider2D>() : _collider; }
        }
        #endregion


        #region gestures listeners

        /// <summary>
        /// Gets called when the pressgesture is detected
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param> 
		protected void PressedListener(object sender, System.EventArgs e)
        {
			PressGesture gesture = sender as PressGesture;

			ITouchHit target;
			// Only 2D hits are passed on. A press or pan with any other hit type is ignored.
			gesture.GetTargetHitResult(out target);

            ITouchHit2D hit = target as ITouchHit2D;
            if (hit != null)
            {
                TouchDown(hit);
            }

		}

        /// <summary>
        /// Gets called when the Releasegesture is detected
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event.</param>
        protected void ReleaseListener(object sender, System.EventArgs e)
        {
			ReleaseGesture gesture = sender as ReleaseGesture;

            ITouchHit target;
            gesture.GetTargetHitResult(out target);

            ITouchHit2D hit = target as ITouchHit2D;
            if (hit != null)
            {
                TouchUp(hit);
            }
            else
            {
                // Runs for a release off the button or with a non-2D hit, so panning is turned
                // back on even without a click.
                OutOfButtonTouchUp();
            }

        }

        protected void PanListener(object sender, System.EventArgs e)
        {
			PanGesture gesture = sender as PanGesture;

            ITouchHit target;
            gesture.GetTargetHitResult(out target);

            ITouchHit2D hit = target as ITouchHit2D;
            if (hit != null)
            {
                TouchMove(hit);
            }
        }

        #endregion

        #region unity calls

        protected virtual void Awake()
        {
			pressGesture = GetComponent<PressGesture>();
            releaseGesture = GetComponent<ReleaseGesture>();
            panGesture = GetComponent<PanGesture>();

            // Only press and release ignore touches on child objects; the pan gesture keeps its
            // default setting.
            pressGesture.IgnoreChildren = true;
            releaseGesture.IgnoreChildren = true;
        }

        /// <summary>
        /// Raises the enable event.
        /// </summary>
        protected override void OnEnable()
        {
			// Unity runs Awake before OnEnable, so the gesture fields are set here. Pairing this
			// with the removal in OnDisable keeps a disabled button from receiving gestures.
			pressGesture.Pressed += PressedListener;
            releaseGesture.Released += ReleaseListener;
            panGesture.Panned += PanListener;
        }

        /// <summary>
        /// Raises the disable event.
        /// </summary>
        protected override void OnDisable()
        {

            pressGesture.Pressed -= PressedListener;
            releaseGesture.Released -= ReleaseListener;
            panGesture.Panned -= PanListener;
        }

        protected override void TouchDown(ITouchHit2D touch)
        {
            wasPanned = false;

            base.TouchDown(touch);
        }


        /// <summary>
        /// Raises the touch called when the touch object on the object is released
        /// calls the button click if the touch object was only pressed and released inside the button
        /// </summary>
        /// <param name="touch">Touch.</param>
        protected override void TouchUp(ITouchHit2D touch)
        {
            base.TouchUp(touch);
            // Undoes the disabling done in TouchMove, so the next press can be seen as a pan
            // again.
            panGesture.enabled = true;

            if (!wasPanned)
            {
                ButtonClick();
            }
        }

        protected override void TouchMove(ITouchHit2D touch)
        {
            wasPanned = true;

            base.TouchMove(touch);
            // Turning pan off after the first move stops further Panned calls until release.
            // wasPanned stays true, so this release does not click.
            panGesture.enabled = false;
        }
        #endregion

        public virtual void OutOfButtonTouchUp()
        {
            panGesture.enabled = true;
        }
    }
}
