/*
 * Keeps one persistent game-wide object that loads settings, save progress and player state from
 * PlayerPrefs, sets texture quality for the device, and gathers the audio, MIDI, native sound and
 * purchasing components that share its prefab. Other code reaches it through Instance, which
 * builds it from a Resources prefab on first use and keeps it across scene loads. Unity calls
 * Awake, then OnEnable, then Start. OnEnable fetches the AudioManager and subscribes to volume and
 * scene events, so the three volume updates in Start already have a mixer to write to. Scene
 * changes go through LoadLevel or LoadMainMenu, and closing a full-screen ad can also send the
 * player to the main menu.
 */
using GleyPlugins.Torvotor;
using Torvotor.Audio;
using Torvotor.DrumsRealGame.Game.Levels;
using Torvotor.DrumsRealGame.GUI;
using Torvotor.DrumsRealGame.Utils;
using Torvotor.TorvotorGUI;
using Torvotor.Purchasing;
using Torvotor.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace Torvotor.DrumsRealGame.Game
{
  public class GameManager : MonoBehaviour, INoAdsPayments
  {
    /// <summary>
    /// Resources path of the prefab that Instance clones. It must carry GameController, MidiPlayer,
    /// NativePlayer, PurchasingManager and AudioSourcePool for Awake to find them.
    /// </summary>
    private const string PREFAB_PATH = "Prefabs/GameManager";
    private static GameManager instance;
    private Settings settings;
    private GameController gameController;
    private MidiPlayer midiPlayer;
    private SaveGame saveGame;
    private NativePlayer nativePlayer;
    private PlayerGameState playerGameState;
    private PurchasingManager purchasingManager;
    private bool lowMemory;
    private AudioManager audioManager;
    /// <summary>
    /// Build indexes of the scenes that InLevelsScenes counts as gameplay levels.
    /// </summary>
    private List<int> gameLevelsNumber = new List<int>() { 2, 3, 4, 5, 6 };
    /// <summary>
    /// Starts true, so closing a full-screen ad loads the main menu unless this is cleared first.
    /// </summary>
    private bool actionAfterCloseFullAd = true;
    private AudioGameManager audioGameManager;
    /// <summary>
    /// Any value assigned in the Inspector is replaced in Awake by the AudioSourcePool component on
    /// the same object.
    /// </summary>
    public AudioSourcePool audioSourcePool;
    public AudioClip testClip;
    public AudioMixerGroup testAMG;

    public bool LowMemory {
      get {
        return this.lowMemory;
      }
    }

    /// <summary>
    /// Clones the prefab on first access and marks it DontDestroyOnLoad, so later scenes reuse that
    /// object instead of building a second one.
    /// </summary>
    public static GameManager Instance {
      get {
        if (GameManager.instance == null) {
          GameManager.instance = UnityEngine.Object.Instantiate<GameManager>(Resources.Load<GameManager>(PREFAB_PATH));
          if (GameManager.instance == null)
            Debug.LogError("GameManager prefab not found in resources path: Prefabs/GameManager");
          UnityEngine.Object.DontDestroyOnLoad(GameManager.instance);
        }
        return GameManager.instance;
      }
    }

    public Settings SettingsInstance {
      get {
        return this.settings;
      }
    }

    public SaveGame SaveGame {
      get {
        return this.saveGame;
      }
    }

    public GameController GameController {
      get {
        return this.gameController;
      }
    }

    public MidiPlayer MidiPlayer {
      get {
        return this.midiPlayer;
      }
    }

    public AudioGameManager GameAudioManager {
      get {
        return this.audioGameManager;
      }
    }

    public PlayerGameState PlayerGameState {
      get {
        return this.playerGameState;
      }
    }

    public NativePlayer NativePlayer {
      get {
        return this.nativePlayer;
      }
    }

    public PurchasingManager PurchasingManager {
      get {
        return this.purchasingManager;
      }
    }

    /// <summary>
    /// True when the active scene's build index is one of 2 to 6; for example, build index 1 gives
    /// false.
    /// </summary>
    public bool InLevelsScenes {
      get {
        return this.gameLevelsNumber.Contains(SceneManager.GetActiveScene().buildIndex);
      }
    }

    /// <summary>
    /// Save data is loaded before the components are fetched. InitPerformancesSettings reads
    /// Camera.main, so a camera tagged MainCamera must exist when this runs.
    /// </summary>
    private void Awake() {
      this.InitGameSettings();
      this.InitSaveGame();
      this.InitPlayerGameState();
      this.InitPerformancesSettings();
      this.gameController = this.GetComponent<GameController>();
      this.midiPlayer = this.GetComponent<MidiPlayer>();
      this.nativePlayer = this.GetComponent<NativePlayer>();
      this.purchasingManager = this.GetComponent<PurchasingManager>();
      // AudioGameManager is added at runtime rather than expected on the prefab.
      this.audioGameManager = this.gameObject.AddComponent<AudioGameManager>();
      this.audioSourcePool = this.GetComponent<AudioSourcePool>();
    }

    private void Start() {
      this.UpdateDrumsVolume();
      this.UpdateEffectsVolume();
      this.UpdateMusicVolume();
    }

    /// <summary>
    /// Handlers added here are removed in OnDisable with matching delegates, so a disabled manager
    /// stops reacting to volume changes and scene loads.
    /// </summary>
    private void OnEnable() {
      this.audioManager = AudioManager.Instance;
      Settings.OnDrumsVolumeChange += new Settings.SettingsChange(this.DrumsVolumeChange);
      Settings.OnEffectsVolumeChange += new Settings.SettingsChange(this.EffectsVolumeChange);
      Settings.OnAudioVolumeChange += new Settings.SettingsChange(this.MusicVolumeChange);
      SceneManager.sceneLoaded += new UnityAction<Scene, LoadSceneMode>(this.OnLevelFinishedLoading);
    }

    private void OnDisable() {
      Settings.OnDrumsVolumeChange -= new Settings.SettingsChange(this.DrumsVolumeChange);
      Settings.OnEffectsVolumeChange -= new Settings.SettingsChange(this.EffectsVolumeChange);
      Settings.OnAudioVolumeChange -= new Settings.SettingsChange(this.MusicVolumeChange);
      SceneManager.sceneLoaded -= new UnityAction<Scene, LoadSceneMode>(this.OnLevelFinishedLoading);
    }

    /// <summary>
    /// Maps GameController.CurrentLvl 1 to 5 onto their scenes; any other value leaves the current
    /// scene loaded.
    /// </summary>
    public void LoadLevel() {
      switch (this.GameController.CurrentLvl) {
        case 1:
          SceneManager.LoadScene(Constants.ScenesNames.LEVEL_1);
          break;
        case 2:
          SceneManager.LoadScene(Constants.ScenesNames.LEVEL_2);
          break;
        case 3:
          SceneManager.LoadScene(Constants.ScenesNames.LEVEL_3);
          break;
        case 4:
          SceneManager.LoadScene(Constants.ScenesNames.LEVEL_4);
          break;
        case 5:
          SceneManager.LoadScene(Constants.ScenesNames.LEVEL_5);
          break;
      }
    }

    /// <summary>
    /// The scene load is passed as the callback, so the main menu appears only when the ad manager
    /// invokes it.
    /// </summary>
    public void LoadMainMenu() 
      {
      AdsManager.Instance.TryShowFullScreenAd(() =>
      {
        SceneManager.LoadScene(Constants.ScenesNames.MAIN_MENU);
      }, false);
    }

    /// <summary>
    /// The keys used by the three save methods match the ones the Init methods read back in Awake.
    /// </summary>
    public void SaveSettings() {
      this.settings.SaveToPlayerPrefs<Settings> ("Settings");
    }

    public void SaveGameProgress() {
      this.saveGame.SaveToPlayerPrefs<SaveGame> ("SaveGame");
    }

    public void SavePlayerGameState() {
      this.playerGameState.SaveToPlayerPrefs<PlayerGameState> ("PlayerGameState");
    }

    /// <summary>
    /// Skips the banner when the DisableAds setting is on.
    /// </summary>
    public void RequestBanner() {
      if (this.SettingsInstance.GetBoolValue(Settings.SettingsValuesNames.DisableAds))
        return;
      AdsManager.Instance.ShowBanner();
    }

    /// <summary>
    /// Stopping by the same string name first means a second ad shown during a fade restarts the
    /// fade from full volume.
    /// </summary>
    public void AdMobManager_OnFullScreenShow() {
      Debug.LogWarning("AdMobManager_OnFullScreenShow");
      this.StopCoroutine("MuteMasterMusic");
      this.StartCoroutine("MuteMasterMusic");
    }

    /// <summary>
    /// Setting MasterVolume back to 0 undoes the -80 that MuteMasterMusic leaves behind.
    /// </summary>
    private void AdMobManager_OnFullScreenClose() {
      this.StopCoroutine("MuteMasterMusic");
      Debug.LogWarning("AdMobManager_OnFullScreenClose");
      this.audioManager.AudioMixerSetParameter(AudioManager.AudioMixerParameters.MasterVolume, 0.0f);
      if (!this.actionAfterCloseFullAd)
        return;
      SceneManager.LoadScene(Constants.ScenesNames.MAIN_MENU);
    }

    /// <summary>
    /// Counts time down from 1 to 0 over about one second, so Lerp(-25, 0, time) fades the master
    /// from 0 toward -25; at time 0.5 it sets -12.5. Once time reaches zero, the volume drops
    /// straight to -80.
    /// </summary>
    private IEnumerator MuteMasterMusic() {
      float time = 1f;
      while (time > 0.0f) {
        time -= Time.deltaTime;
        this.audioManager.AudioMixerSetParameter(AudioManager.AudioMixerParameters.MasterVolume, Mathf.Lerp(-25f, 0.0f, time));
        yield return null;
      }
      this.audioManager.AudioMixerSetParameter(AudioManager.AudioMixerParameters.MasterVolume, -80f);
    }

    /// <summary>
    /// SystemInfo.systemMemorySize is in megabytes, so devices under 700 MB are flagged. Full-size
    /// textures (limit 0) are kept only on screens wider than 1200 pixels without that flag;
    /// otherwise limit 1 halves texture resolution.
    /// </summary>
    private void InitPerformancesSettings() {
      if (SystemInfo.systemMemorySize < 700)
        this.lowMemory = true;
      if (Camera.main.pixelWidth > 1200 && !this.lowMemory)
        QualitySettings.masterTextureLimit = 0;
      else
        QualitySettings.masterTextureLimit = 1;
    }

    /// <summary>
    /// Returning to the main menu frees the sounds loaded for levels and resets the MIDI player.
    /// </summary>
    private void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode) {
      if (scene.name == Constants.ScenesNames.MAIN_MENU) {
        this.NativePlayer.UnLoadAllSounds();
        this.MidiPlayer.ResetPlayer();
      }
    }

    /// <summary>
    /// A null result from PlayerPrefs falls back to default settings. After the subscription, every
    /// settings change is written back under the same "Settings" key.
    /// </summary>
    private void InitGameSettings() {
      this.settings = SerializationExtensions.LoadFromPlayerPrefs<Settings>("Settings");
      if (this.settings == null)
        this.settings = new Settings();
      Settings.OnSettingsChange += new Settings.SettingsChange(this.SaveSettings);
    }

    /// <summary>
    /// Same load-or-default pattern, using the "SaveGame" key that SaveGameProgress writes.
    /// </summary>
    private void InitSaveGame() {
      this.saveGame = SerializationExtensions.LoadFromPlayerPrefs<SaveGame>("SaveGame");
      if (this.saveGame != null)
        return;
      this.saveGame = new SaveGame();
    }

    private void InitPlayerGameState() {
      this.playerGameState = SerializationExtensions.LoadFromPlayerPrefs<PlayerGameState>("PlayerGameState");
      if (this.playerGameState != null)
        return;
      this.playerGameState = new PlayerGameState();
    }

    private void DrumsVolumeChange() {
      this.UpdateDrumsVolume();
    }

    private void EffectsVolumeChange() {
      this.UpdateEffectsVolume();
    }

    private void MusicVolumeChange() {
      this.UpdateMusicVolume();
    }

    /// <summary>
    /// A setting of zero maps through *80-80 to -80, which effectively silences the group. Any
    /// other value maps through *15-15, so 1 gives 0 and 0.5 gives -7.5. The effects and music
    /// methods below use the same mapping.
    /// </summary>
    private void UpdateDrumsVolume() {
      if (Mathf.Approximately(this.SettingsInstance.GetFloatValue(Settings.SettingsValuesNames.DrumsVolume), 0.0f))
        this.audioManager.AudioMixerSetParameter(AudioManager.AudioMixerParameters.DrumsVolume, this.SettingsInstance.GetFloatValue(Settings.SettingsValuesNames.DrumsVolume) * 80f - 80f);
      else
        this.audioManager.AudioMixerSetParameter(AudioManager.AudioMixerParameters.DrumsVolume, this.SettingsInstance.GetFloatValue(Settings.SettingsValuesNames.DrumsVolume) * 15f - 15f);
    }

    private void UpdateEffectsVolume() {
      if (Mathf.Approximately(this.SettingsInstance.GetFloatValue(Settings.SettingsValuesNames.EffectsVolume), 0.0f))
        this.audioManager.AudioMixerSetParameter(AudioManager.AudioMixerParameters.EffectVolume, this.SettingsInstance.GetFloatValue(Settings.SettingsValuesNames.EffectsVolume) * 80f - 80f);
      else
        this.audioManager.AudioMixerSetParameter(AudioManager.AudioMixerParameters.EffectVolume, this.SettingsInstance.GetFloatValue(Settings.SettingsValuesNames.EffectsVolume) * 15f - 15f);
    }

    private void UpdateMusicVolume() {
      if (Mathf.Approximately(this.SettingsInstance.GetFloatValue(Settings.SettingsValuesNames.AudioVolume), 0.0f))
        this.audioManager.AudioMixerSetParameter(AudioManager.AudioMixerParameters.MusicVolume, this.SettingsInstance.GetFloatValue(Settings.SettingsValuesNames.AudioVolume) * 80f - 80f);
      else
        this.audioManager.AudioMixerSetParameter(AudioManager.AudioMixerParameters.MusicVolume, this.SettingsInstance.GetFloatValue(Settings.SettingsValuesNames.AudioVolume) * 15f - 15f);
    }

    public void RestorePurchases() {
      this.purchasingManager.RestorePurchases();
    }

      /// <summary>
      /// Both result handlers are attached before BuyProduct, so an outcome reported during the
      /// call still reaches NoAdsBuyResult: false on failure and true on success.
      /// </summary>
      public void StartNoAdsPayment(UnityEngine.Events.UnityAction<bool> NoAdsBuyResult) 
      {
        PurchasingManager.PurchaseFail += (product) => NoAdsBuyResult(false);
        PurchasingManager.PurchaseSuccess += (product) => NoAdsBuyResult(true);
        PurchasingManager.BuyProduct(Constants.Purchasing.NO_ADS_ID);
      }
   }
}
