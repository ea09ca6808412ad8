/*
 * Drum button variant whose press plays the animation component's default clip instead of a random
 * one, then runs the same frame animation and optional vibration as UIDrumButton.
 */
using UnityEngine;

namespace Torvotor.DrumsRealGame.GUI
{

    public class UIComputerButton : UIDrumButton
    {
        public override void ButtonPressBehavior()
        {
            if (_animation.isPlaying)
            {
                _animation.Stop();
            }
            _animation.Play();
            drumGui.FrameAnimation(id);
            if (VibrateOn)
            {
                Handheld.Vibrate();
            }
        }

    }
}
