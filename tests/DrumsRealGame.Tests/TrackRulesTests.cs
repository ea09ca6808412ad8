using System;
using System.Collections.Generic;
using System.Linq;
using Torvotor.DrumsRealGame.Game;
using Torvotor.DrumsRealGame.Utils;
using UnityEngine;
using Xunit;

namespace DrumsRealGame.Tests
{
    /// <summary>A player who taps each falling note's drum as the note comes within reach of its target.</summary>
    internal static class Drummer
    {
        /// <summary>The reach for a Perfect hit on every note.</summary>
        public static readonly Func<int, float> Perfect = n => 0.15f;

        /// <summary>A reach that never taps: the note passes as a miss.</summary>
        public const float Skip = float.MinValue;

        /// <summary>
        /// Runs the game frame by frame for that long; note number n (from 1, in the order they fall) is tapped
        /// on the first frame its distance to the target is at most reach(n). Returns how many notes fell.
        /// </summary>
        public static int Play(this Game game, float seconds, Func<int, float> reach)
        {
            List<Drum> seen = new List<Drum>();
            // Sixty frames per game second, each advanced by the wait below; 10 seconds gives 600
            // frames.
            for (int frame = 0; frame < seconds * 60f; frame++)
            {
                List<NoteObject> notes = new List<NoteObject>(UnityEngine.Object.FindObjectsOfType<NoteObject>());
                // Drops notes that cannot be tapped, are already scored or hidden, so a scored
                // note is not tapped again.
                notes.RemoveAll(note => note.drum == null || note.drum.Button == null || note.PointsRecorded || note.isHide);
                // Nearest first, so within a frame numbers are handed out in falling order.
                notes.Sort((a, b) => Distance(a).CompareTo(Distance(b)));
                foreach (NoteObject note in notes)
                {
                    // Numbers and the returned count go by distinct drum objects, in the order
                    // first seen.
                    if (!seen.Contains(note.drum))
                    {
                        seen.Add(note.drum);
                    }
                    // Distance turns negative once a note passes its target, so a late note is
                    // still tapped; a Skip reach is never met.
                    if (Distance(note) <= reach(seen.IndexOf(note.drum) + 1))
                    {
                        game.Do("tap " + note.drum.Button.name);
                    }
                }
                // About 1/60 of a second.
                game.Do("wait 0.0167");
            }
            return seen.Count;
        }

        private static float Distance(NoteObject note)
        {
            return note.transform.position.y - note.drum.Button.TargetObject.position.y;
        }

        /// <summary>The commands of Game.StartStageOne with one of them changed.</summary>
        public static string[] StartStageOne(string command, string instead)
        {
            return Array.ConvertAll(Game.StartStageOne, c => c == command ? instead : c);
        }

        /// <summary>Opens stages 2 to 5 of level 1 as passing them would (the saved progress the levels screen reads).</summary>
        public static void UnlockLevelOneStages()
        {
            for (int stage = 2; stage <= 5; stage++)
            {
                GameManager.Instance.SaveGame.UnlockNextStage(1);
            }
        }
    }

    public class TrackRulesTests
    {
        // Past the pool's first fifteen notes, each spawn grows the pool by another note.
        [Fact]
        public void EachNoteSpawnedPastThePoolSizeIsANewObject()
        {
            using (Game game = new Game())
            {
                game.Do(Game.StartStageOne);
                List<GameObject> spawned = new List<GameObject>();
                for (int note = 0; note < 17; note++)
                {
                    // Seventeen spawns, two past the pool's first fifteen.
                    spawned.Add(ObjectPooler.Pooler.SpawnObject());
                }

                Assert.Equal(17, spawned.Distinct().Count());
            }
        }

        // E_Lvl1 (Normal): four parts of eight notes split by three markers, then the closing note; Lvl1 (Hard): ten a part.
        // Stage 1 plays to the first marker, stage 2 from the first marker, stage 4 to the end but the closing note,
        // stage 5 the whole track but the closing note.
        [Theory]
        [InlineData("Normal", 1, 8)]
        [InlineData("Normal", 2, 8)]
        [InlineData("Normal", 4, 8)]
        [InlineData("Normal", 5, 32)]
        [InlineData("Hard", 1, 10)]
        public void EachStageSpawnsItsPartOfTheTrack(string difficulty, int stage, int notes)
        {
            using (Game game = new Game())
            {
                game.Do("wait 6");
                Drummer.UnlockLevelOneStages();
                // Progress must be unlocked before the levels screen opens; the bonus popup is
                // closed before play.
                game.Do("tap Career", "wait 1", "tap " + difficulty, "wait 1", "tap Level_1/Stages/Stage" + stage, "wait 3", "tap UICloseBonusButton");

                // Time allowed is notes × 1.1 + 10 seconds: 8 notes get 18.8 s, 32 notes 45.2 s.
                Assert.Equal(notes, game.Play(notes * 1.1f + 10f, Drummer.Perfect));
                Assert.Contains("stage passed", game.Show());
                Assert.Equal(notes, ScoreController.currentStageObject.PerfectCount);
            }
        }
    }
}
