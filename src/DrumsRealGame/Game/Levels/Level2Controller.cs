/*
 * Toggles the second level's fan. Awake caches the Animation on the "Fan" child, and a click with
 * the Fan action starts or stops it.
 */
using Torvotor.DrumsRealGame.GUI;
using Torvotor.DrumsRealGame.Utils;
using Torvotor.TorvotorGUI;
using System;
using UnityEngine;

namespace Torvotor.DrumsRealGame.Game.Levels {
  public class Level2Controller : LevelsController {
    private Animation fanAnimation;

    private new void Awake() {
      base.Awake();
      this.fanAnimation = this.transform.Find("Fan").GetComponent<Animation>();
    }

    protected override void UIBaseButton_ButtonClicked(object sender, EventArgs e) {
      UIBaseButton uiBaseButton = sender as UIBaseButton;
      // Clicks with any other action match no case and do nothing.
      switch (uiBaseButton.buttonClickAction) {
        case GUIModel.GuiActions.Fan:
          if (this.fanAnimation.isPlaying)
            this.fanAnimation.Stop();
          else
            this.fanAnimation.Play();
          break;
      }
    }
  }
}
