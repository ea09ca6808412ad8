/*
 * Shared base for level scenes. Awake finds the GUI manager and both popups in the scene. While
 * the controller is enabled, it listens to static button-click and play events, and pressing
 * Escape runs a back action that depends on game mode and pause state. Subclasses handle clicks
 * through the abstract handler, and the MIDI and native players are fetched from GameManager on
 * first use and cached.
 */
using System;
using Torvotor.DrumsRealGame.GUI;
using Torvotor.DrumsRealGame.Popups;
using Torvotor.DrumsRealGame.Utils;
using Torvotor.TorvotorGUI;
using static Torvotor.TorvotorGUI.GUIModel;
using UnityEngine;

namespace Torvotor.DrumsRealGame.Game.Levels
{
    public abstract class LevelsController : MonoBehaviour
    {
        public AudioClip levelAudio;

        protected DrumsGUIManager drumsGui;
        protected ChooseStagePausePopup choosePausePopup;
        protected EndGamePopup endGamePopup;

        MidiPlayer _midiPlayer;
        /// <summary>
        /// Fetched lazily from GameManager.Instance and cached; a null result is looked up again on
        /// the next read.
        /// </summary>
        protected MidiPlayer midiPlayer
        {
            get { return _midiPlayer == null ? _midiPlayer = GameManager.Instance.MidiPlayer : _midiPlayer; }
        }

        NativePlayer _nativePlayer;
        protected NativePlayer nativePlayer
        {
            get { return _nativePlayer == null ? _nativePlayer = GameManager.Instance.NativePlayer : _nativePlayer; }
        }

        /// <summary>
        /// A subclass that declares its own Awake must call this one, as Level5Controller does, or
        /// drumsGui and the popups stay null.
        /// </summary>
        protected void Awake()
        {
            drumsGui = FindObjectOfType<DrumsGUIManager>();
            endGamePopup = FindObjectOfType<EndGamePopup>();
            choosePausePopup = FindObjectOfType<ChooseStagePausePopup>();
        }
        
        void Start()
        {
            if (GameController.Instance.GameMode == GameController.GameModes.Career)
            {
                midiPlayer.InitLevels();
            }
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                BackAction();
            }
        }
        
        protected void OnEnable()
        {
            // The events are static, so the matching removal in OnDisable keeps a disabled
            // controller from still receiving clicks and play events.
            UIBaseButton.ButtonClicked += UIBaseButton_ButtonClicked;

            ChooseStagePausePopup.OnGamePlay += ChooseStagePausePopup_OnGamePlay;
            
            GleyPlugins.Torvotor.AdsManager.Instance.HideBanner();
        }
        
        protected void OnDisable()
        {
            UIBaseButton.ButtonClicked -= UIBaseButton_ButtonClicked;

            ChooseStagePausePopup.OnGamePlay -= ChooseStagePausePopup_OnGamePlay;
            
            GleyPlugins.Torvotor.AdsManager.Instance.ShowBanner();
        }

        protected void BackAction()
        {
            if (GameController.Instance.GameMode == GameController.GameModes.Career)
            {
                // In career mode, Escape goes to the main menu when the end popup is showing or
                // the pause popup is open without a pause; otherwise it toggles pause.
                if (endGamePopup.IsActive || (choosePausePopup.IsActive && !GameController.Instance.IsGamePaused))
                {
                    GameManager.Instance.LoadMainMenu();
                    midiPlayer.Stop();
                }
                else if (GameController.Instance.IsGamePaused)
                {
                    choosePausePopup.UnPauseGame();
                }
                else
                {
                    choosePausePopup.PauseGame();
                }
            }
            else
            {
                // Outside career mode, a pause is cleared and timeScale is set back to 1 before
                // the menu loads, so the next scene runs at normal speed.
                if (GameController.Instance.IsGamePaused)
                {
                    GameController.Instance.IsGamePaused = false;
                    Time.timeScale = 1;
                }
                GameManager.Instance.LoadMainMenu();
            }
        }

        protected virtual void ChooseStagePausePopup_OnGamePlay()
        {
            // The autoplayer is switched off and the drums deactivated on every play, then the
            // autoplayer is turned back on only in career mode with ActiveAutoPlayer set.
            drumsGui.SetAutoPlayer(false);
            drumsGui.DeactiveDrums();

            if (GameController.Instance.GameMode == GameController.GameModes.Career && GameController.Instance.ActiveAutoPlayer)
            {
                drumsGui.SetAutoPlayer(true);
            }
        }

        protected virtual void MidiPlayer_OnSwitchPlayer()
        {
        }

        /// <summary>
        /// Called for each UIBaseButton click while the controller is enabled; implementations
        /// switch on the button's buttonClickAction.
        /// </summary>
        protected abstract void UIBaseButton_ButtonClicked(object sender, EventArgs e);
    }
}
