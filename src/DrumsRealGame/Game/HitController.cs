/*
 * Grades a drum hit by the vertical gap between the target and the note, then updates
 * ScoreController's counters and score. It also shows one of four child labels for the result. The
 * children named Miss, Good, Brilliant and Perfect are looked up by name on first use and cached.
 */
using System;
using UnityEngine;

namespace Torvotor.DrumsRealGame.Game {
  public class HitController : MonoBehaviour {
    private const float minMissDistance = 1f;
    private int score;
    private bool hitThat;
    private float distance;
    private GameObject miss;
    private GameObject good;
    private GameObject brilliant;
    private GameObject perfect;
    private bool waveHit;

    /// <summary>
    /// Transform.Find returns null when no child named Miss exists, and reading gameObject then
    /// throws.
    /// </summary>
    private GameObject Miss {
      get {
        if (this.miss == null)
          this.miss = this.transform.Find("Miss").gameObject;
        return this.miss;
      }
    }

    private GameObject Good {
      get {
        if (this.good == null)
          this.good = this.transform.Find("Good").gameObject;
        return this.good;
      }
    }

    private GameObject Brilliant {
      get {
        if (this.brilliant == null)
          this.brilliant = this.transform.Find("Brilliant").gameObject;
        return this.brilliant;
      }
    }

    private GameObject Perfect {
      get {
        if (this.perfect == null)
          this.perfect = this.transform.Find("Perfect").gameObject;
        return this.perfect;
      }
    }

    public bool WaveHit {
      get {
        return this.waveHit;
      }
      set {
        this.waveHit = value;
      }
    }

    /// <summary>
    /// When pointsRecorded is true, nothing is graded and true is returned. Otherwise the gap picks
    /// the grade: above 1 is a miss and returns false, above 0.5 is Good, above 0.25 is Brilliant,
    /// and 0.25 or less is Perfect; a gap of 0.3 gives Brilliant. WaveHit ends true only for
    /// Brilliant and Perfect.
    /// </summary>
    public bool Hit(float targetPosY, float notePosY, bool pointsRecorded) {
      this.hitThat = true;
      this.waveHit = false;
      if (!pointsRecorded) {
        this.distance = Mathf.Abs(targetPosY - notePosY);
        if (this.distance > minMissDistance) {
          ScoreController.Combo = 0;
          ScoreController.Misses = 1;
          this.ShowHit(HitController.HitKind.Miss);
          this.hitThat = false;
          this.score = 0;
        }
        else if (this.distance <= minMissDistance && this.distance > 0.5) {
          ScoreController.Combo = 1;
          ScoreController.MissCombo = 0;
          ++ScoreController.currentStageObject.GoodCount;
          this.score = Torvotor.DrumsRealGame.Utils.Constants.Scores.GOOD_POINTS;
          this.ShowHit(HitController.HitKind.Good);
          this.waveHit = false;
        }
        else if (this.distance <= 0.5 && this.distance > 0.25) {
          ScoreController.Combo = 1;
          ScoreController.MissCombo = 0;
          ++ScoreController.currentStageObject.BrilliantCount;
          this.score = Torvotor.DrumsRealGame.Utils.Constants.Scores.BRILLIANT_POINTS;
          this.ShowHit(HitController.HitKind.Brilliant);
          this.waveHit = true;
        }
        else if (this.distance <= 0.25) {
          ScoreController.Combo = 1;
          ScoreController.MissCombo = 0;
          ++ScoreController.currentStageObject.PerfectCount;
          this.score = Torvotor.DrumsRealGame.Utils.Constants.Scores.PERFECT_POINTS;
          this.ShowHit(HitController.HitKind.Perfect);
          this.waveHit = true;
        }
        // The grade's points reach ScoreController.Score only while Misses is below the difficulty
        // limit plus bonusMisses. A miss passes 0 here.
        if (ScoreController.Misses < Torvotor.DrumsRealGame.Utils.Constants.GameModel.GetDiffMisses + ScoreController.bonusMisses)
          ScoreController.Score = this.score;
      }
      return this.hitThat;
    }

    /// <summary>
    /// Records a miss and shows its label without touching the score or the value Hit returns.
    /// </summary>
    public void MissHit() {
      ScoreController.Combo = 0;
      ScoreController.Misses = 1;
      this.ShowHit(HitController.HitKind.Miss);
    }

    /// <summary>
    /// All four labels are hidden first, so exactly one stays visible after the call.
    /// </summary>
    public void ShowHit(HitController.HitKind hit) {
      this.Miss.SetActive(false);
      this.Good.SetActive(false);
      this.Brilliant.SetActive(false);
      this.Perfect.SetActive(false);
      switch (hit) {
        case HitController.HitKind.Miss:
          this.Miss.SetActive(true);
          break;
        case HitController.HitKind.Good:
          this.Good.SetActive(true);
          break;
        case HitController.HitKind.Brilliant:
          this.Brilliant.SetActive(true);
          break;
        case HitController.HitKind.Perfect:
          this.Perfect.SetActive(true);
          break;
      }
    }

    public enum HitKind {
      Miss,
      Good,
      Brilliant,
      Perfect,
    }
  }
}
