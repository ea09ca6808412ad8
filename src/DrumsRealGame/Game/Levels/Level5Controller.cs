/*
 * Shows or hides a foam object and its animation when a ToggleFoam button action arrives. Hiding
 * it also disables the foam button, and a coroutine turns the button back on one second later.
 */
using Torvotor.TorvotorGUI;
using System.Collections;
using UnityEngine;

namespace Torvotor.DrumsRealGame.Game.Levels
{
    public class Level5Controller : LevelsController
    {
        Animation foamAnimation;
        GameObject foam;
        UIButtonClick foamButton;

        /// <summary>
        /// Calls the base Awake first so the GUI manager and popup references get filled, then
        /// looks up the Foam and FoamButton children by exact name.
        /// </summary>
        new void Awake()
        {
            base.Awake();
            foam = transform.Find("Foam").gameObject;
            foamAnimation = foam.GetComponent<Animation>();
            foamButton = transform.Find("FoamButton").GetComponent<UIButtonClick>();
        }

        protected override void UIBaseButton_ButtonClicked(object sender, System.EventArgs e)
        {
            var button = sender as UIBaseButton;
            // Any button action other than ToggleFoam falls through and is ignored.
            switch (button.buttonClickAction)
            {
                case TorvotorGUI.GUIModel.GuiActions.ToggleFoam:
                    ToggleFoam();
                    break;
            }
        }
        void ToggleFoam()
        {
            if (foam.activeSelf == false)
            {
                foam.SetActive(true);
                foamAnimation.Play();
            }
            else
            {
                foam.SetActive(false);
                foamAnimation.Stop();
                // Only the hide path locks the button, so the foam can be shown again one second
                // after it was hidden.
                foamButton.enabled = false;
                StartCoroutine(WaitForNextFoam());
            }
        }
        IEnumerator WaitForNextFoam()
        {
            yield return new WaitForSeconds(1f);
            foamButton.enabled = true;
        }
    }
}
