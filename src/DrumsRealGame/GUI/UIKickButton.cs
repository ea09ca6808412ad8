/*
 * Kick drum button that also plays the child Pedal's animation on each press, on top of the base
 * drum button behaviour.
 */
using UnityEngine;

namespace Torvotor.DrumsRealGame.GUI
{

    public class UIKickButton : UIDrumButton
    {
        protected Animation pedalAnimation;

        protected override void Awake()
        {
            base.Awake();
            pedalAnimation = transform.Find("Pedal").GetComponent<Animation>();
        }

        public override void ButtonPressBehavior()
        {
            base.ButtonPressBehavior();
            // Stopping first rewinds a running pedal animation, so a fast repeat press plays it
            // again from the start.
            if (pedalAnimation.isPlaying)
            {
                pedalAnimation.Stop();
            }
            pedalAnimation.Play();
        }
    }
}
