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

    protected override void UIBaseButton_ButtonClicked(object sender, EventArgs e) {
    }
  }
}
