/*
 * Drives two clickable voodoo masks. The first mask cross-fades between its On and Off sprites;
 * when it switches on, it plays one of two random sounds and a mouth animation. The second mask
 * plays named show and hide animations and a third sound when shown. After each switch, a mask
 * ignores further clicks for a fixed time.
 */
using Torvotor.DrumsRealGame.GUI;
using Torvotor.DrumsRealGame.Utils;
using Torvotor.TorvotorGUI;
using System;
using System.Collections;
using UnityEngine;

namespace Torvotor.DrumsRealGame.Game.Levels {
  public class Level4Controller : LevelsController {
    private const string hideAnimationName = "Mask2OffAnimation";
    private const string showAnimationName = "Mask2OnAnimation";
    public AudioClip voodooSound1;
    public AudioClip voodooSound2;
    public AudioClip voodooSound3;
    private int voodoo1SoundId;
    private int voodoo2SoundId;
    private int voodoo3SoundId;
    private SpriteRenderer mask1On;
    private SpriteRenderer mask1Off;
    private SpriteRenderer mask2On;
    private Animation mask1MouthAnimation;
    private Animation Mask2Animation;
    /// <summary>
    /// Transparent white. mask1On starts with this colour, so its first fade-in begins from
    /// invisible.
    /// </summary>
    private Color invisibleColor = new Color(1f, 1f, 1f, 0.0f);
    private bool activClickMask1 = true;
    private bool activClickMask2 = true;

    private new void Awake() {
      base.Awake();
      this.mask1On = this.transform.Find("Mask1/On").GetComponent<SpriteRenderer>();
      this.mask1Off = this.transform.Find("Mask1/Off").GetComponent<SpriteRenderer>();
      this.mask2On = this.transform.Find("Mask2/On").GetComponent<SpriteRenderer>();
      this.mask1On.color = this.invisibleColor;
      this.mask1MouthAnimation = this.transform.Find("Mask1/On/Mouth").GetComponent<Animation>();
      this.Mask2Animation = this.transform.Find("Mask2").GetComponent<Animation>();
      // Each clip is loaded once through nativePlayer by its name, and the returned ids are kept
      // for PlayOtherSound.
      this.voodoo1SoundId = this.nativePlayer.LoadSound(this.voodooSound1.name);
      this.voodoo2SoundId = this.nativePlayer.LoadSound(this.voodooSound2.name);
      this.voodoo3SoundId = this.nativePlayer.LoadSound(this.voodooSound3.name);
    }

    protected override void UIBaseButton_ButtonClicked(object sender, EventArgs e) {
      UIBaseButton uiBaseButton = sender as UIBaseButton;
      switch (uiBaseButton.buttonClickAction) {
        case GUIModel.GuiActions.Voodoo1:
          this.ToogleVoodooMask1();
          break;
        case GUIModel.GuiActions.Voodoo2:
          this.ToogleVoodooMask2();
          break;
      }
    }

    /// <summary>
    /// Whether mask1On is active decides the direction. Hiding locks clicks for 1.5 s, the length
    /// of the fade; showing locks them for 2.5 s.
    /// </summary>
    private void ToogleVoodooMask1() {
      if (!this.activClickMask1)
        return;
      this.mask1MouthAnimation.Stop();
      if (this.mask1On.gameObject.activeSelf) {
        this.StartCoroutine(this.ToggleMask(this.mask1Off, this.mask1On));
        this.StartCoroutine(this.WaitForAllowToClick1(1.5f));
      } else {
        this.PlayRandomVoodooSound();
        this.StartCoroutine(this.ToggleMask(this.mask1On, this.mask1Off));
        this.StartCoroutine(this.WaitForAllowToClick1(2.5f));
        this.mask1MouthAnimation.Play();
      }
    }

    /// <summary>
    /// Whether mask2On is active decides the direction. Showing plays sound 3 and locks clicks for
    /// 3 s; hiding locks them for 0.5 s.
    /// </summary>
    private void ToogleVoodooMask2() {
      if (!this.activClickMask2)
        return;
      if (this.mask2On.gameObject.activeSelf) {
        this.Mask2Animation.Play(hideAnimationName);
        this.StartCoroutine(this.WaitForAllowToClick2(0.5f));
      } else {
        this.PlayVoodooSound(3);
        this.Mask2Animation.Play(showAnimationName);
        this.StartCoroutine(this.WaitForAllowToClick2(3f));
      }
    }

    private void PlayRandomVoodooSound() {
      // The roll splits about evenly, so sounds 1 and 2 each play roughly half the time.
      if (UnityEngine.Random.Range(0f, 1f) > 0.5)
        this.PlayVoodooSound(1);
      else
        this.PlayVoodooSound(2);
    }

    private void PlayVoodooSound(int i) {
      switch (i) {
        case 1:
          this.nativePlayer.PlayOtherSound(this.voodoo1SoundId);
          break;
        case 2:
          this.nativePlayer.PlayOtherSound(this.voodoo2SoundId);
          break;
        case 3:
          this.nativePlayer.PlayOtherSound(this.voodoo3SoundId);
          break;
      }
    }

    /// <summary>
    /// Over 1.5 s, each renderer under On moves toward opaque white and each under Off toward
    /// transparent. Each step lerps from the current colour by elapsed/time, so the change speeds
    /// up toward the end. Only the two root renderers get the exact final colours, and Off is then
    /// deactivated.
    /// </summary>
    private IEnumerator ToggleMask(SpriteRenderer On, SpriteRenderer Off) {
      On.gameObject.SetActive(true);
      float elapsedTime = 0.0f;
      float time = 1.5f;
      Color destination1 = Color.white;
      Color destination2 = Color.white;
      destination2.a = 0.0f;
      while (elapsedTime < time) {
        foreach (SpriteRenderer spriteRenderer in On.GetComponentsInChildren<SpriteRenderer>())
          spriteRenderer.color = Color.Lerp(spriteRenderer.color, destination1, elapsedTime / time);
        foreach (SpriteRenderer spriteRenderer in Off.GetComponentsInChildren<SpriteRenderer>())
          spriteRenderer.color = Color.Lerp(spriteRenderer.color, destination2, elapsedTime / time);
        elapsedTime += Time.deltaTime;
        yield return null;
      }
      On.color = destination1;
      Off.color = destination2;
      Off.gameObject.SetActive(false);
    }

    private IEnumerator WaitForAllowToClick1(float time) {
      this.activClickMask1 = false;
      yield return new WaitForSeconds(time);
      this.activClickMask1 = true;
    }

    private IEnumerator WaitForAllowToClick2(float time) {
      this.activClickMask2 = false;
      yield return new WaitForSeconds(time);
      this.activClickMask2 = true;
    }
  }
}
