using Torvotor.DrumsRealGame.GUI;
using Torvotor.DrumsRealGame.Utils;
using Torvotor.TorvotorGUI;
using System;
using UnityEngine;

namespace Torvotor.DrumsRealGame.Game.Levels {
  public class Level2Controller : LevelsController {
    private Animation fanAnimation;

    protected override void UIBaseButton_ButtonClicked(object sender, EventArgs e) {
    }
  }
}
