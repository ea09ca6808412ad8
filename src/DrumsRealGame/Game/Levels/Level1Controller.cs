/*
 * Runs the first level's interactive props. Awake finds the lamp, switch and cat children under
 * this object, then registers both audio clips by name with the inherited native player and keeps
 * the returned ids. Each button click is routed on the clicked button's action. The cat plays its
 * sound and animation. The light switch plays its sound and flips the lamp.
 */
using Torvotor.DrumsRealGame.GUI;
using Torvotor.DrumsRealGame.Utils;
using Torvotor.TorvotorGUI;
using System;
using UnityEngine;

namespace Torvotor.DrumsRealGame.Game.Levels {
  public class Level1Controller : LevelsController {
    public AudioClip catSound;
    public AudioClip lightSwitchSound;
    private GameObject lampOn;
    private GameObject lampOff;
    private Transform lamp;
    private UIStateButton switchButton;
    private Animation catAnimation;
    private int catSoundId;
    private int lightSwitchSoundId;
    private Vector3 helperVector;

    private new void Awake() {
      base.Awake();
      this.lamp = this.transform.Find("Lamp");
      this.lampOn = this.lamp.Find("LampOn").gameObject;
      this.lampOff = this.lamp.Find("LampOff").gameObject;
      this.switchButton = this.transform.Find("Switch").GetComponent<UIStateButton>();
      this.catAnimation = this.transform.Find("Cat").GetComponent<Animation>();
      this.catSoundId = this.nativePlayer.LoadSound(this.catSound.name);
      this.lightSwitchSoundId = this.nativePlayer.LoadSound(this.lightSwitchSound.name);
    }

    protected override void UIBaseButton_ButtonClicked(object sender, EventArgs e) {
      UIBaseButton uiBaseButton = sender as UIBaseButton;
      switch (uiBaseButton.buttonClickAction) {
        case GUIModel.GuiActions.Cat:
          this.nativePlayer.PlayOtherSound(this.catSoundId);
          this.catAnimation.Play();
          break;
        case GUIModel.GuiActions.SwitchLight:
          this.nativePlayer.PlayOtherSound(this.lightSwitchSoundId);
          this.lampOn.SetActive(!this.lampOn.activeSelf);
          // This reads lampOn after it has already been toggled, so the two lamp objects always
          // end up opposite. For example, if the lamp was lit, lampOn is hidden, lampOff is shown,
          // and the switch is marked inactive.
          this.lampOff.SetActive(!this.lampOn.activeSelf);
          this.switchButton.IsActive = this.lampOn.activeSelf;
          break;
      }
    }
  }
}
