/*
 * Collects the five drum buttons under this object, initialises each with a sound name and index,
 * and keeps them in step with game state. Awake finds the buttons, fills DrumsList and shrinks the
 * whole rig on screens narrower than 16:9. Start then initialises the buttons and, in free play,
 * hides their targets. DeactiveDrums copies the MIDI player's active-drum flags, which
 * SetAutoPlayer later reads to choose an active drum for the computer to play. While the component
 * is enabled, vibration setting changes and the end-game event are passed on to every button.
 */
using Torvotor.DrumsRealGame.Game;
using Torvotor.DrumsRealGame.Popups;
using Torvotor.DrumsRealGame.Utils;
using System.Collections.Generic;
using UnityEngine;

namespace Torvotor.DrumsRealGame.GUI
{
    public class DrumsGUIManager : MonoBehaviour
    {
        private const string FrameAnimationName = "FrameAnimation";
        private UIDrumButton drumKick, drumTom, drumCrush, drumSnareDrum, drumHiHat;
        /// <summary>
        /// Index in DrumsList of the drum handed to the autoplayer. It is -1 until
        /// SetAutoPlayer(true) picks one, and it is kept afterwards so a later SetAutoPlayer(false)
        /// restores that same drum.
        /// </summary>
        private int rnd = -1;
        /// <summary>
        /// Flags copied from the MIDI player by DeactiveDrums and indexed like DrumsList; null
        /// until that call.
        /// </summary>
        private bool[] activeDrumList;
        private Animation frameAnimation;

        private List<UIDrumButton> drumsList;
        /// <summary>
        /// Creates the list on first access, so Awake can add to it and callers never get null.
        /// </summary>
        public List<UIDrumButton> DrumsList
        {
            get
            {
                if (drumsList == null)
                {
                    drumsList = new List<UIDrumButton>();
                }
                return drumsList;
            }
        }

        void Awake()
        {
            frameAnimation = GetComponent<Animation>();

            drumKick = transform.Find("Drum_Kick").GetComponent<UIDrumButton>();
            drumSnareDrum = transform.Find("Drum_SnareDrum").GetComponent<UIDrumButton>();
            drumHiHat = transform.Find("Drum_HiHat").GetComponent<UIDrumButton>();
            drumTom = transform.Find("Drum_Tom").GetComponent<UIDrumButton>();
            drumCrush = transform.Find("Crash").GetComponent<UIDrumButton>();

            // The order of these calls sets each button's index in DrumsList, and activeDrumList
            // and rnd both use that index.
            DrumsList.Add(drumKick);
            DrumsList.Add(drumSnareDrum);
            DrumsList.Add(drumHiHat);
            DrumsList.Add(drumTom);
            DrumsList.Add(drumCrush);
            DrumsList.Add(drumTom);
            SetScale();
        }


        // Use this for initialization
        void Start()
        {
            // Buttons are initialised in Start, after Awake has found them.
            InitButtons();

            if (GameController.Instance.GameMode == GameController.GameModes.FreePlay)
            {
                DeActivTargets();
            }
        }

        void OnEnable()
        {
            // Both events are static, so every subscription here is paired with one in OnDisable
            // and a disabled manager stops receiving them.
            Settings.OnVibrationsChange += Settings_OnVibrationsChange;
            EndGamePopup.OnGameEnd += EndGamePopup_OnGameEnd;
        }

        void OnDisable()
        {
            Settings.OnVibrationsChange -= Settings_OnVibrationsChange;
            EndGamePopup.OnGameEnd -= EndGamePopup_OnGameEnd;
        }

        public void DeactiveDrums()
        {
            activeDrumList = GameManager.Instance.MidiPlayer.activeDrumsList;

            // Flag i decides button i of DrumsList; an inactive button stops taking touches, turns
            // gray and loses its target.
            for (int i = 0; i < DrumsList.Count; i++)
            {
                if (!activeDrumList[i])
                {
                    DrumsList[i].DeactiveButton();
                }
            }
        }

        public void SetAutoPlayer(bool autoplayer)
        {
            if (autoplayer == true)
            {
                // Integer Random.Range excludes its maximum, so the candidate index runs from 0 to
                // Length-2, and drawing repeats until an active drum comes up. DeactiveDrums must
                // have run first, because activeDrumList is null before it.
                rnd = Random.Range(0, activeDrumList.Length - 1);
                while (!activeDrumList[rnd])
                {
                    rnd = Random.Range(0, activeDrumList.Length - 1);
                }
            }

            // With false, the drum chosen earlier is handed back; if no drum was ever chosen,
            // nothing happens.
            if (rnd != -1)
            {
                DrumsList[rnd].AutoPlayer = autoplayer;
                DrumsList[rnd].SetAsAutoplayer(autoplayer);
            }
        }

        public void DeactiveAutoPlayer()
        {
            // Clears the flag on every button, but restores the collider and colour only on
            // buttons currently marked as autoplayer.
            foreach (var item in DrumsList)
            {
                if (item.AutoPlayer)
                {
                    item.SetAsAutoplayer(false);
                }
                item.AutoPlayer = false;
            }
        }

        public void FrameAnimation(int number)
        {
            // Stopping first makes a repeated hit restart the animation. The clip name is the
            // prefix plus the drum id, so id 2 plays FrameAnimation2.
            if (frameAnimation.isPlaying)
            {
                frameAnimation.Stop();
            }
            frameAnimation.Play(FrameAnimationName + number);
        }

        private void SetScale()
        {
            var height = Camera.main.orthographicSize * 2f;
            var width = Camera.main.aspect * height;
            Debug.Log("camera ratio: " + Camera.main.aspect + " 2camera ratio: " + width / height + " (16.0f / 9.0f): " + (16.0f / 9.0f));

            // Only screens narrower than 16:9 are scaled. A 4:3 camera has aspect 1.333, giving
            // 1.333 / 1.778 = 0.75, so the rig shrinks to three quarters in x and y; wider screens
            // keep their scale.
            if (Camera.main.aspect < 16.0f / 9.0f)
            {
                var scaleFactor = Camera.main.aspect / (16.0f / 9.0f);
                Debug.Log("1. scaleFactor: " + scaleFactor);
                Debug.Log("2. scaleFactor: " + scaleFactor);

                var newScale = new Vector3(scaleFactor, scaleFactor, 1.0f);
                transform.localScale = newScale;
            }

        }

        private void DeActivTargets()
        {
            foreach (var item in DrumsList)
            {
                item.DeactivTarget();
            }
        }

        #region Events

        void Settings_OnVibrationsChange()
        {
            // Reads the saved setting once and pushes it to every button.
            bool vibrate = GameManager.Instance.SettingsInstance.GetBoolValue(Settings.SettingsValuesNames.Vibrations);
            foreach (var item in DrumsList)
            {
                item.VibrateOn = vibrate;
            }
        }

        void EndGamePopup_OnGameEnd()
        {
            // When a game ends, every autoplayed drum is handed back to the player.
            DeactiveAutoPlayer();
        }

        #endregion

        private void InitButtons()
        {
            // Ids 0 to 4 match each button's position in DrumsList and select its frame animation.
            drumKick.Init("Kick", 0);
            drumSnareDrum.Init("SnareDrum", 1);
            drumHiHat.Init("HiHat", 2);
            drumTom.Init("TomTom", 3);
            drumCrush.Init("Crash", 4);
        }
    }
}
