/*
 * Sets up the base crowd animation for three groups, Left, Middle and Right, registering each with
 * its starting local position. It sets the jump range to 0.3–0.5 and the time range to 0.6–0.9.
 */
using Torvotor.DrumsRealGame.Utils;
using UnityEngine;

namespace Torvotor.DrumsRealGame.Game.Levels {
  public class Level4CrowdAnimation : CrowdBaseAnimation {
    private Transform crowd1;
    private Transform crowd2;
    private Transform crowd3;
    private Transform crowd4;

    private void Awake() {
      this.crowd1 = this.transform.Find("Left");
      this.crowd2 = this.transform.Find("Middle");
      this.crowd3 = this.transform.Find("Right");
      this.items.Add(this.crowd1, this.crowd1.transform.localPosition);
      this.items.Add(this.crowd2, this.crowd2.transform.localPosition);
      this.items.Add(this.crowd3, this.crowd3.transform.localPosition);
      this.minJump = 0.3f;
      this.maxJump = 0.5f;
      this.minTime = 0.6f;
      this.maxTime = 0.9f;
    }
  }
}
