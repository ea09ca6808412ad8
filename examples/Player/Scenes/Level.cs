/*
 * Builds the five level scenes and the note prefab from code. RegisterLevels registers the prefab
 * and one scene per LevelScenes entry, each built by LevelScene with its level number. LevelScene
 * lays out camera, scenery, drums, note pool, HUD, countdown and popups in a fixed order. The
 * pause and end popups are built fully, but each keeps its parts under a FullScreenPopup object
 * that is switched off last.
 */
using Torvotor.DrumsRealGame.Game;
using Torvotor.DrumsRealGame.GUI;
using Torvotor.DrumsRealGame.Popups;
using Torvotor.DrumsRealGame.Utils;
using Torvotor.TorvotorGUI;
using Torvotor.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    // The five level scenes: one common builder for the game's level number (GameManager.LoadLevel:
    // level 1 Level1Garage, 2 Level3Party, 3 Level2Club, 4 Level4Techno, 5 Level5Ibiza).
    public static partial class Scenes
    {
        /// <summary>
        /// The index is the level minus one, so level 2 maps to Level3Party and level 3 to
        /// Level2Club; Scenery.Build uses the same numbering, with level 2 building the party
        /// scenery.
        /// </summary>
        static readonly string[] LevelScenes = { "Level1Garage", "Level3Party", "Level2Club", "Level4Techno", "Level5Ibiza" };

        static partial void RegisterLevels()
        {
            // The prefab is registered under the same path that LevelNotes later passes to
            // Resources.Load.
            Engine.AddPrefab("Prefabs/Note", LevelNotePrefab);
            for (int i = 0; i < LevelScenes.Length; i++)
            {
                // The level is copied into a fresh variable on each pass so each lambda keeps its
                // own number; a for loop's i is one variable shared by all iterations, and
                // capturing it would give every scene the value 5 in the end.
                int level = i + 1;
                // The build index is i + 2, so the five levels take indices 2 to 6; for example, i
                // = 0 gives Level1Garage at index 2, built with level 1.
                Engine.AddScene(LevelScenes[i], i + 2, () => LevelScene(level));
            }
        }

        // Creation order is Awake/OnEnable order: the InfoPopup subscribes to button clicks before
        // ChooseStagePausePopup, and that popup before the LevelScreen inside its choose-stage part.
        static void LevelScene(int level)
        {
            Shared.Camera();
            Scenery.Build(level, Kit.Obj("Level").transform);
            LevelDrums();
            LevelNotes();
            LevelHud();
            LevelCounterDown();
            Shared.InfoPopup(null);
            LevelPausePopup();
            LevelEndPopup();
            Shared.SettingsPanel(null);
        }

        // DrumsGUIManager finds its five drums by name; each drum finds TargetObject/TargetBlue, Sprite
        // (its hit animations), its HitController's texts, and the kick its Pedal.
        static void LevelDrums()
        {
            DrumsGUIManager gui = Kit.Add<DrumsGUIManager>("Drums");
            // Five 0.3-second frame clips sit on the manager object itself, and FrameAnimation0
            // becomes its default clip.
            Kit.Anim(gui.gameObject, 0.3f, "FrameAnimation0", "FrameAnimation1", "FrameAnimation2", "FrameAnimation3", "FrameAnimation4");

            // The kick is the only drum built as a UIKickButton and the only one given a Pedal
            // child with its own PedalHit clip.
            UIKickButton kick = LevelDrum<UIKickButton>("Drum_Kick", gui.transform, 0f, -3.5f, "Kick");
            Kit.Anim(Kit.Obj("Pedal", kick.transform), 0.3f, "PedalHit");
            LevelDrum<UIDrumButton>("Drum_SnareDrum", gui.transform, -2.5f, -3f, "SnareDrum");
            LevelDrum<UIDrumButton>("Drum_HiHat", gui.transform, -5f, -2.5f, "HiHat");
            LevelDrum<UIDrumButton>("Drum_Tom", gui.transform, 2.5f, -3f, "TomTom");
            // This object is named Crash, not Drum_Crash like the other four.
            LevelDrum<UIDrumButton>("Crash", gui.transform, 5f, -2.5f, "Crash");
        }

        /// <summary>
        /// The T : UIDrumButton constraint lets the kick and the plain drums share this one path: a
        /// Drum-action button, a clip from Audio/Drums/ plus the sound name, a Sprite child with
        /// two hit clips, TargetObject/TargetBlue, and a HitController with four rating texts.
        /// </summary>
        static T LevelDrum<T>(string name, Transform parent, float x, float y, string sound) where T : UIDrumButton
        {
            T drum = Kit.Button<T>(name, parent, GUIModel.GuiActions.Drum);
            // This is a world position, and it equals the local one because the Drums parent is
            // created at the origin with no parent.
            drum.transform.position = new Vector3(x, y, 0f);
            drum.clip = Resources.Load<AudioClip>("Audio/Drums/" + sound);

            // Clip names come from the object name, so Drum_HiHat gets Drum_HiHatHit1 and
            // Drum_HiHatHit2, with the first as the default.
            Kit.Anim(Kit.Add<SpriteRenderer>("Sprite", drum.transform).gameObject, 0.3f, name + "Hit1", name + "Hit2");
            Kit.Add<SpriteRenderer>("TargetBlue", Kit.Obj("TargetObject", drum.transform).transform);

            Transform hits = Kit.Add<HitController>("HitController", drum.transform).transform;
            foreach (string hit in new[] { "Miss", "Good", "Brilliant", "Perfect" })
            {
                // Each rating text shows its own name and starts inactive.
                Kit.Text(hit, hits, hit).gameObject.SetActive(false);
            }
            return drum;
        }

        // The note that ObjectPooler clones; NoteObject finds Yellow, Purple and ElectricityBoltParticle
        // (its emission follows the Effects setting, as the fireworks' do).
        static GameObject LevelNotePrefab()
        {
            // The note is created with no parent, as a standalone object that the registered
            // factory returns.
            NoteObject note = Kit.Add<NoteObject>("Note");
            Kit.Add<SpriteRenderer>("Yellow", note.transform);
            Kit.Add<SpriteRenderer>("Purple", note.transform);
            GameObject bolt = Kit.Add<ParticleSystem>("ElectricityBoltParticle", note.transform).gameObject;
            bolt.AddComponent<EffectManager>();
            // EffectManager is added while the bolt is still active, so its Awake runs before the
            // bolt is switched off.
            bolt.SetActive(false);
            return note.gameObject;
        }

        static void LevelNotes()
        {
            // The pool's pooledObject is the registered Prefabs/Note prefab, not an object in this
            // scene.
            Kit.Add<ObjectPooler>("NotesPool").pooledObject = Resources.Load<GameObject>("Prefabs/Note");
            // NotesController gets TomTom2 as an extra clip, separate from the Tom drum's TomTom
            // clip.
            Kit.Add<NotesController>("NotesController").extraDrumclip = Resources.Load<AudioClip>("Audio/Drums/TomTom2");
        }

        // ScoreController hides the whole HUD in free play; ScoreGUIController shows score and misses.
        static void LevelHud()
        {
            // The score GUI, the combo texts and the bonuses controller are all children of this
            // HUD object.
            Transform hud = Kit.Add<ScoreController>("HUD").transform;

            ScoreGUIController scoreGui = Kit.Add<ScoreGUIController>("ScoreGUI", hud);
            // The score GUI starts at (-6, 4.5) in the upper left. ScreenRelativePosition gets
            // margins of 0.5 horizontally and 1.5 vertically.
            scoreGui.transform.position = new Vector3(-6f, 4.5f, 0f);
            ScreenRelativePosition position = scoreGui.gameObject.AddComponent<ScreenRelativePosition>();
            position.horizontalMargin = 0.5f;
            position.verticalMargin = 1.5f;
            Kit.Text("Score", scoreGui.transform, "score: ");
            Kit.Text("Misses", scoreGui.transform, "misses: ");

            Transform combo = Kit.Add<ComboController>("Combo", hud).transform;
            // All four combo texts start inactive.
            Kit.Text("ComboX2", combo, "combo x2").gameObject.SetActive(false);
            Kit.Text("ComboX3", combo, "combo x3").gameObject.SetActive(false);
            Kit.Text("ComboX5", combo, "combo x5").gameObject.SetActive(false);
            Kit.Text("MissCombo", combo, "miss combo").gameObject.SetActive(false);

            Kit.Add<BonusesController>("BonusesController", hud);
        }

        static void LevelCounterDown()
        {
            CounterDownController counter = Kit.Add<CounterDownController>("CounterDown");
            // The countdown text sits at CounterDown/Object/Text and starts empty.
            Kit.Text("Text", Kit.Obj("Object", counter.transform).transform);
        }

        // Everything ChooseStagePausePopup.Awake finds: the pause button and the four parts.
        static void LevelPausePopup()
        {
            Transform root = Kit.Add<ChooseStagePausePopup>("ChooseStagePausePopup").transform;
            // The background is made before the pause button and FullScreenPopup, directly under
            // the popup root.
            Shared.PopupBackground(root);

            UIButtonClickTransform pause = Kit.Button<UIButtonClickTransform>("UIPauseButton", root, GUIModel.GuiActions.Pause);
            pause.transform.position = new Vector3(7.5f, 4.3f, 0f);
            ScreenRelativePosition pausePosition = pause.gameObject.AddComponent<ScreenRelativePosition>();
            pausePosition.horizontalMargin = 0.7f;
            pausePosition.verticalMargin = 0.7f;
            // The pause button is a sibling of FullScreenPopup, not its child, so hiding the popup
            // does not hide it; the button starts inactive on its own.
            pause.gameObject.SetActive(false);

            // The four parts below share this container. Switching off only the container hides
            // them all, while each part keeps its own active flag.
            GameObject popup = Kit.Obj("FullScreenPopup", root);

            // UnPausePart is the only part left active, so it is the part shown when the container
            // is turned on.
            Transform unPause = Kit.Obj("UnPausePart", popup.transform).transform;
            Kit.Text("Title", Kit.Obj("Canvas", unPause).transform, "pause");
            Kit.Button<UIPlayButton>("UIPlayButton", unPause, GUIModel.GuiActions.Play);
            Kit.Button<UIButtonClickTransform>("UIStagesButton", unPause, GUIModel.GuiActions.ShowStages);
            Kit.Button<UIButtonClickTransform>("UIMainMenuButton", unPause, GUIModel.GuiActions.MainMenu);

            Transform choose = Kit.Obj("ChooseStagePart", popup.transform).transform;
            Transform chooseCanvas = Kit.Obj("Canvas", choose).transform;
            Kit.Text("Title", chooseCanvas, "choose stage");
            // TitleDemo starts hidden, so Title is the visible heading.
            Kit.Text("TitleDemo", chooseCanvas, "choose a stage to watch").gameObject.SetActive(false);
            // The shared levels screen is built after the ChooseStagePausePopup component was
            // added, so its components are created later than the popup's.
            Shared.LevelsScreen(choose);
            Kit.Button<UIButtonClickTransform>("UIMainMenuButton", choose, GUIModel.GuiActions.MainMenu);
            UIButtonClickTransform demo = Kit.Button<UIButtonClickTransform>("UIDemoButton", choose, GUIModel.GuiActions.Demo);
            demo.transform.position = new Vector3(6.5f, -4f, 0f);
            // Only the horizontal margin (0.8) is set here; the vertical margin keeps its default.
            demo.gameObject.AddComponent<ScreenRelativePosition>().horizontalMargin = 0.8f;
            // LevelBonusesButton runs twice, here and in BonusPart, so two UIBonusesButton objects
            // with the same name exist under different parents.
            LevelBonusesButton(choose);
            Kit.Button<UIButtonClickTransform>("UIBackButton", choose, GUIModel.GuiActions.MenuBack);
            choose.gameObject.SetActive(false);

            Transform freePlay = Kit.Obj("FreePlayPart", popup.transform).transform;
            // Loop over levels 1 to 5 gives Lvl1Song to Lvl5Song, each with an Image, On and Off
            // children, and an empty Text.
            for (int level = 1; level <= 5; level++)
            {
                UIAudioBackgroundButton song = Kit.Button<UIAudioBackgroundButton>("Lvl" + level + "Song", freePlay, GUIModel.GuiActions.ChooseAudio);
                song.gameObject.AddComponent<Image>();
                Kit.Obj("On", song.transform);
                Kit.Obj("Off", song.transform);
                Kit.Text("Text", song.transform);
            }
            Kit.Button<UIButtonClickTransform>("UIPlayAudioButton", freePlay, GUIModel.GuiActions.PlayAudio);
            Kit.Button<UIButtonClickTransform>("UIBackFromAudioButton", freePlay, GUIModel.GuiActions.BackFromAudio);
            freePlay.gameObject.SetActive(false);

            Transform bonus = Kit.Obj("BonusPart", popup.transform).transform;
            Kit.Text("Title", Kit.Obj("Canvas", bonus).transform, "watch an ad for this bonus");
            LevelBonusesButton(bonus);
            // This rewarded-ad button is set to the Bonuses reward kind.
            Kit.Button<UIRewardedAdsButton>("UIRewardedAdsButton", bonus, GUIModel.GuiActions.RewardedAds)
                .RewardKind = ChooseStagePausePopup.RewardKind.Bonuses;
            Kit.Button<UIButtonClickTransform>("UICloseBonusButton", bonus, GUIModel.GuiActions.CloseBonusPart);
            bonus.gameObject.SetActive(false);

            popup.SetActive(false);
        }

        static void LevelBonusesButton(Transform parent)
        {
            // Three texts, one per bonus choice, all created active under the button.
            Transform button = Kit.Button<UIBonusesButton>("UIBonusesButton", parent, GUIModel.GuiActions.Bonuses).transform;
            Kit.Text("3MoreLives", button, "3 more misses");
            Kit.Text("6MoreLives", button, "6 more misses");
            Kit.Text("ComboBooster", button, "combo booster");
        }

        // Everything EndGamePopup.Awake finds: the normal part (texts, stars, buttons) and the end-of-game part.
        static void LevelEndPopup()
        {
            EndGamePopup end = Kit.Add<EndGamePopup>("EndGamePopup");
            end.winSound = Resources.Load<AudioClip>("Audio/Effects/Win");
            end.loseSound = Resources.Load<AudioClip>("Audio/Effects/Lose");
            Shared.PopupBackground(end.transform);

            GameObject popup = Kit.Obj("FullScreenPopup", end.transform);
            Transform normal = Kit.Obj("Normal", popup.transform).transform;

            Transform title = Kit.Obj("Title", normal).transform;
            Kit.Text("Passed", title, "stage passed");
            Kit.Text("Failed", title, "stage failed");

            Transform canvas = Kit.Obj("Canvas", normal).transform;
            // rows and labels are parallel arrays of nine and must stay the same length. Row i is
            // a text named rows[i] showing labels[i], with an empty Number child. For example, i =
            // 1 gives HighScore reading high score.
            string[] rows = { "Score", "HighScore", "Perfect", "Brilliant", "Good", "Miss", "Combo", "Bonuses", "LevelBonus" };
            string[] labels = { "score", "high score", "perfect", "brilliant", "good", "miss", "combo", "bonus", "level bonus" };
            for (int i = 0; i < rows.Length; i++)
            {
                Kit.Text("Number", Kit.Text(rows[i], canvas, labels[i]).transform);
            }

            StarsAnimation stars = Kit.Add<StarsAnimation>("Stars", normal);
            stars.poofSound = Resources.Load<AudioClip>("Audio/Effects/Poof");
            // Stars are named Star00, Star01 and Star02, that is Star0 followed by i.
            for (int i = 0; i < 3; i++)
            {
                Kit.Add<SpriteRenderer>("Star0" + i, stars.transform);
            }
            // The firework particle gets an EffectManager, like the note's bolt.
            Kit.Add<ParticleSystem>("FireworkParticle", stars.transform).gameObject.AddComponent<EffectManager>();

            Transform back = Kit.Obj("Back", normal).transform;
            // The four end buttons sit 2 units apart in local x, from -3 to 3, all at y = -1.
            Kit.Button<UIButtonClickTransform>("Next", back, GUIModel.GuiActions.NextStage).transform.localPosition = new Vector3(-3f, -1f, 0f);
            Kit.Button<UIButtonClickTransform>("Repeat", back, GUIModel.GuiActions.RepeatLevel).transform.localPosition = new Vector3(-1f, -1f, 0f);
            Kit.Button<UIButtonClickTransform>("ChooseStage", back, GUIModel.GuiActions.BackToStages).transform.localPosition = new Vector3(1f, -1f, 0f);
            Kit.Button<UIButtonClickTransform>("MainMenu", back, GUIModel.GuiActions.MainMenu).transform.localPosition = new Vector3(3f, -1f, 0f);

            // EndEndGame is a sibling of Normal, and both stay active under the container that is
            // switched off at the end.
            Transform endEnd = Kit.Obj("EndEndGame", popup.transform).transform;
            Kit.Text("Title", Kit.Obj("Canvas", endEnd).transform, "congratulations, you finished the game");
            Kit.Button<UIButtonClickTransform>("UIEndGameNextButton", endEnd, GUIModel.GuiActions.EndGameNext);

            popup.SetActive(false);
        }
    }
}
