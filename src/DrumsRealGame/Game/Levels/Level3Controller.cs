/*
 * Adds a light switch to this level. Each SwitchLight click moves the party lights through On,
 * Blink and Off in turn, and a coroutine that restarts itself every frame drives the blinking.
 */
using Torvotor.TorvotorGUI;
using System;
using System.Collections;
using UnityEngine;

namespace Torvotor.DrumsRealGame.Game.Levels {
  public class Level3Controller : LevelsController {
    /// <summary>
    /// Defaults to On, the enum's first value, so the first click switches to blinking.
    /// </summary>
    private Level3Controller.LightsState lightsState;
    private PartyLightController lights;
    private bool play;

    private new void Awake() {
      base.Awake();
      this.lights = FindObjectOfType<PartyLightController>();
      this.StartCoroutine(this.BlinkLights());
    }

    protected override void UIBaseButton_ButtonClicked(object sender, EventArgs e) {
      UIBaseButton uiBaseButton = sender as UIBaseButton;
      switch (uiBaseButton.buttonClickAction) {
        case GUIModel.GuiActions.SwitchLight:
          this.ToogleLights();
          break;
      }
    }

    private void ToogleLights() {
      switch (this.lightsState) {
        case Level3Controller.LightsState.On:
          this.play = true;
          this.lightsState = Level3Controller.LightsState.Blink;
          break;
        case Level3Controller.LightsState.Off:
          this.lights.EnableLights();
          this.lights.Play();
          this.lightsState = Level3Controller.LightsState.On;
          break;
        case Level3Controller.LightsState.Blink:
          this.play = false;
          this.lights.Stop();
          this.lights.DisableLights();
          this.lightsState = Level3Controller.LightsState.Off;
          break;
      }
    }

    /// <summary>
    /// While play is set, each pass enables the lights after 0.25 s and disables them 0.25 s later
    /// unless the state is On again. That check also turns the lights off if Blink was left partway
    /// through a pass.
    /// </summary>
    private IEnumerator BlinkLights() {
      if (this.play) {
        yield return new WaitForSeconds(0.25f);
        this.lights.EnableLights();
        yield return new WaitForSeconds(0.25f);
        if (this.lightsState != Level3Controller.LightsState.On)
          this.lights.DisableLights();
      }
      yield return new WaitForEndOfFrame();
      this.StartCoroutine(this.BlinkLights());
    }

    private enum LightsState {
      On,
      Off,
      Blink,
    }
  }
}
