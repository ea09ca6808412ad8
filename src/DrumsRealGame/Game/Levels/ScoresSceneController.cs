/*
 * Drives the scores screen. On load it caches UI references, then picks the last unlocked level
 * and stage and fills a score breakdown for the selected difficulty, level and stage buttons.
 * Selection buttons call ScoresButtonClick, which clears the rest of that button's group, updates
 * the level or stage, and redraws through ShowScores. Other buttons arrive through the static
 * UIBaseButton.ButtonClicked event and open the leaderboard or achievements, toggle Google Play
 * sign-in, or close the info popup. While a banner shows, four elements shift by its height from
 * base margins captured in Awake, and turning ads off restores them.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using Torvotor.TorvotorGUI;
using Torvotor.Utils;
using Torvotor.DrumsRealGame.GUI;
using Torvotor.DrumsRealGame.Utils;
using Torvotor.DrumsRealGame.Popups;
using GooglePlayGames;
using GleyPlugins.Torvotor;

namespace Torvotor.DrumsRealGame.Game.Levels
{
	/// <summary>
	/// Every lookup in Awake resolves a child path from this object's transform, so a renamed child
	/// makes Find return null and the chained GetComponent throws in Awake.
	/// </summary>
	public class ScoresSceneController : MonoBehaviour {

		Transform difficultyPart;
		Transform stagePart;
		Transform levelsPart;
		Transform scoresPart;
		Transform mainScore;
		Transform panel;

		Text highScoreText;

		Text perfectText;
		Text brilliantText;
		Text goodText;
		Text missText;

		Text googleGamesLogingText;

        Text mainScoreText;
        Text comboMissText;
		Text lvlBonusText;

		Text perfSumText;
        Text brilSumText;
        Text goodSumText;
        Text missSumText;

        Text bonusesText;

        Text bonusesNameText;

        /// <summary>
        /// Layout components whose horizontalMargin moves by the banner height while ads are shown.
        /// </summary>
        ScreenRelativePosition leaderboardButtRelativePos;
        ScreenRelativePosition achievButtRelativePos;
        ScreenRelativePosition googleButtRelativePos;
        ScreenRelativePosition mainScoreRelativePos;
        ScreenRelativePosition panelRelativePos;

        StageObject stageObject;
		int level;
		int stage;

		SettingsPanel settingsPanel;

        /// <summary>
        /// Margins as authored, read in Awake before OnEnable can shift them. The banner and ad-off
        /// handlers both assign from these bases, so repeated events never pile offsets on top of
        /// each other.
        /// </summary>
        float baseLeaderboardButtonPos;
        float baseAchievButtPos;
        float baseGoogleButtPos;
        float baseMainScorePos;

        /// <summary>
        /// Label prefix taken from the scene; Start appends the saved main score to it.
        /// </summary>
        string baseScoreText;

        private InfoPopup infoPopup;

		/// <summary>
		/// Awake runs before OnEnable, which can move margins straight away, so the base values
		/// must be read here and not in Start.
		/// </summary>
		void Awake()
		{
            leaderboardButtRelativePos = transform.Find("UILeaderboardsButton").GetComponent<ScreenRelativePosition>();
            baseLeaderboardButtonPos = leaderboardButtRelativePos.horizontalMargin;

            achievButtRelativePos = transform.Find("UIAchievementsButton").GetComponent<ScreenRelativePosition>();
            baseAchievButtPos = achievButtRelativePos.horizontalMargin;

            googleButtRelativePos = transform.Find("UIGooglePlayGamesButton").GetComponent<ScreenRelativePosition>();
            baseGoogleButtPos = googleButtRelativePos.horizontalMargin;

            infoPopup = FindObjectOfType<InfoPopup>();

            settingsPanel = FindObjectOfType<SettingsPanel>();

			panel = transform.Find("CanvasScores/Panel");
            panelRelativePos = panel.GetComponent<ScreenRelativePosition>();

			difficultyPart = transform.Find("CanvasScores/Panel/Difficulty");
			stagePart = transform.Find("CanvasScores/Panel/Stages");
			levelsPart = transform.Find("CanvasScores/Panel/Levels");

			scoresPart = transform.Find("CanvasScores/Panel/ScoresView/ScoresPart");

			highScoreText = scoresPart.transform.Find("HighScore/Number").GetComponent<Text>();

			perfectText = scoresPart.transform.Find("Perfect/Number").GetComponent<Text>();
			brilliantText = scoresPart.transform.Find("Brilliant/Number").GetComponent<Text>();
			goodText = scoresPart.transform.Find("Good/Number").GetComponent<Text>();
			missText = scoresPart.transform.Find("Miss/Number").GetComponent<Text>();
            comboMissText = scoresPart.transform.Find("ComboMistakes/Number").GetComponent<Text>();
            lvlBonusText = scoresPart.transform.Find("LvlBonus/Number").GetComponent<Text>();

			perfSumText = scoresPart.transform.Find("Perfect/Sum").GetComponent<Text>();
			brilSumText = scoresPart.transform.Find("Brilliant/Sum").GetComponent<Text>();
			goodSumText = scoresPart.transform.Find("Good/Sum").GetComponent<Text>();
			missSumText = scoresPart.transform.Find("Miss/Sum").GetComponent<Text>();

            bonusesNameText = scoresPart.transform.Find("Bonus").GetComponent<Text>();
            bonusesText = bonusesNameText.transform.Find("Number").GetComponent<Text>();

			googleGamesLogingText = transform.Find("UIGooglePlayGamesButton/Canvas/Text").GetComponent<Text>();

			mainScore = transform.Find("CanvasScores/MainScore");
			mainScoreText = mainScore.GetComponentInChildren<Text>();
            baseScoreText = mainScoreText.text;
            mainScoreRelativePos = mainScore.GetComponent<ScreenRelativePosition>();
            baseMainScorePos = mainScoreRelativePos.horizontalMargin;
		}

		// Use this for initialization
		void Start () {

			IsLogInGooglePlay();

            mainScoreText.text = baseScoreText + GameManager.Instance.SaveGame.GetMainScore().ToString();

			// Reset to NORMAL to agree with the first difficulty button, which is marked active
			// below.
			GameController.Instance.LevelDifficulty = GameController.LevelsDifficulty.NORMAL;

			// Level and stage are 1-based: level 2 selects child index 1 in the levels group.
			level = GameManager.Instance.SaveGame.GetLastUnlockedLevel();
			stage = GameManager.Instance.SaveGame.GetLastUnlockedStage(level);

			difficultyPart.GetChild(0).GetComponent<UIScoresSceneButton>().isActive = true;
			levelsPart.GetChild(level - 1).GetComponent<UIScoresSceneButton>().isActive = true;
			stagePart.GetChild(stage - 1).GetComponent<UIScoresSceneButton>().isActive = true;

            // SetScale multiplies the panel margins in place, so it is called once here.
            SetScale();
			ShowScores();
		}

        void Update()
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
                BackAction();
			}
		}

        void OnEnable()
        {
            if (AdsManager.AllowToShowBanner)
            {
                AdsManager.Instance.ShowBanner();
                AdMobManager_OnBannerLoaded();
            }

            UIBaseButton.ButtonClicked += UIBaseButton_ButtonClicked;
            Settings.OnDisableAds += Settings_OnDisableAds;
        }

        void OnDisable()
        {
            UIBaseButton.ButtonClicked -= UIBaseButton_ButtonClicked;
            Settings.OnDisableAds -= Settings_OnDisableAds;
        }

        /// <summary>
        /// Only the clicked button's group changes. The other two selections carry over into the
        /// redraw.
        /// </summary>
        public void ScoresButtonClick(UIScoresSceneButton button)
		{
			switch (button.panelPart) 
			{
				case UIScoresSceneButton.PanelPart.Difficulty : 
				{
					CheckButtons (button, difficultyPart);
					// Any difficulty button not named Normal selects HARD.
					if (button.name == "Normal") 
					{
						GameController.Instance.LevelDifficulty = GameController.LevelsDifficulty.NORMAL;
					} 
					else 
					{
						GameController.Instance.LevelDifficulty = GameController.LevelsDifficulty.HARD;
					}
					break;
				}
				case UIScoresSceneButton.PanelPart.Stage : 
				{
					CheckButtons (button, stagePart);
					// The button's name must be the stage number itself; a non-numeric name makes
					// int.Parse throw FormatException.
					stage = int.Parse (button.name);
					break;
				}
				case UIScoresSceneButton.PanelPart.Levels: 
				{
					CheckButtons (button, levelsPart);
					// Takes the single character at index 8 of the name, so a name whose ninth
					// character is 3 gives level 3. A name shorter than nine characters throws
					// ArgumentOutOfRangeException.
					level = int.Parse (button.name.Substring (8, 1));
					break;
				}
			}

			ShowScores ();
		}

        /// <summary>
        /// Sizes the panel so its world width matches half the visible camera width, assuming no
        /// other scaled parents. orthographicSize times the aspect ratio is that half width.
        /// Example: size 5 at 1920x1080 gives 8.89; a panel width of 800 on a canvas scaled 0.01
        /// gives 8, so scale is about 1.11.
        /// </summary>
        private void SetScale()
        {
			float width = panel.GetComponent<RectTransform>().sizeDelta.x;
			float camScale = transform.Find("CanvasScores").localScale.x;
			float scale = ((Camera.main.orthographicSize * Screen.width) / Screen.height) / (width * camScale);

			// With ads disabled the panel gets 10 percent extra, so 1.11 becomes about 1.22.
			if (GameManager.Instance.SettingsInstance.GetBoolValue(Settings.SettingsValuesNames.DisableAds))
            {
				scale *= 1.1f;
            }

			panel.transform.localScale = Vector3.one * scale;

            // The margins scale with the panel so its offset from the screen edge stays in
            // proportion.
            panelRelativePos.horizontalMargin *= scale;
            panelRelativePos.verticalMargin *= scale;
        }

		/// <summary>
		/// Syncs the button label with the current sign-in state when the screen opens.
		/// </summary>
		private void IsLogInGooglePlay()
		{
			if (GamePlatform.IsLogged) 
			{
				googleGamesLogingText.text = "Log Out";
			} 
			else 
			{
				googleGamesLogingText.text = "Log In";
			}
		}

		/// <summary>
		/// The event is static and shared by every UIBaseButton, so this handler sees all their
		/// clicks and ignores any action not listed.
		/// </summary>
		void UIBaseButton_ButtonClicked(object sender, System.EventArgs e)
		{
			UIBaseButton button = sender as UIBaseButton;

			switch (button.buttonClickAction) {
			case GUIModel.GuiActions.Leaderboard :
				ShowLeaderboard();
				break;
			case GUIModel.GuiActions.Achievements:
				ShowAchievements ();
				break;
			case GUIModel.GuiActions.GooglePlayGames:
				GooglePlayLogInLogOut();
				break;
            case GUIModel.GuiActions.CloseInfoScores:
                infoPopup.Hide();
                break;
			}
		}

		/// <summary>
		/// Without sign-in, the leaderboard and achievements handlers show an info popup instead of
		/// the platform UI.
		/// </summary>
		private void ShowLeaderboard()
		{
			if (GamePlatform.IsLogged) 
			{
				PlayGamesPlatform.Instance.ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
			} 
			else 
			{
                ShowInfo("leaderboard");
            }
		}

		private void ShowAchievements()
		{
			if (GamePlatform.IsLogged)
			{
				Social.ShowAchievementsUI();
			}
			else
			{
                ShowInfo("achievements");
            }
		}

        private void ShowInfo(string info)
        {
            string infoMsg = "to show " + info + " log in";
            infoPopup.SetInfo(InfoPopup.VisiblePart.INFO, infoMsg);
            infoPopup.Show();
        }

		/// <summary>
		/// Logging out updates the label at once. Logging in passes SetLogOutText as a callback, so
		/// the label changes only when GamePlatform invokes it.
		/// </summary>
		private void GooglePlayLogInLogOut()
		{
			if (GamePlatform.IsLogged) 
			{
				GamePlatform.LogOut();
				googleGamesLogingText.text = "Log In";
			}
			else
			{
				GamePlatform.LogIn(SetLogOutText);
			}
		}

		void SetLogOutText()
		{
			googleGamesLogingText.text = "Log Out";
		}

        /// <summary>
        /// Called directly from OnEnable right after the banner is shown. Each margin becomes its
        /// base plus the banner height in main-camera units; for example, base 0.5 plus banner 0.8
        /// gives 1.3.
        /// </summary>
        private void AdMobManager_OnBannerLoaded()
        {
            float adHeight = AdsManager.Instance.GetBannerHeightMainCameraUnits();

            leaderboardButtRelativePos.horizontalMargin = baseLeaderboardButtonPos + adHeight;
            achievButtRelativePos.horizontalMargin = baseAchievButtPos + adHeight;
            googleButtRelativePos.horizontalMargin = baseGoogleButtPos + adHeight;
            mainScoreRelativePos.horizontalMargin = baseMainScorePos + adHeight;
        }

        /// <summary>
        /// Puts the four margins back to their authored values when ads are turned off.
        /// </summary>
        private void Settings_OnDisableAds()
        {
            leaderboardButtRelativePos.horizontalMargin = baseLeaderboardButtonPos;
            achievButtRelativePos.horizontalMargin = baseAchievButtPos;
            googleButtRelativePos.horizontalMargin = baseGoogleButtPos;
            mainScoreRelativePos.horizontalMargin = baseMainScorePos;
        }

        /// <summary>
        /// Escape (the Android back key) closes the settings panel first and leaves the scene only
        /// when no panel is open.
        /// </summary>
        private void BackAction()
        {
            if (settingsPanel.IsActive)
            {
                settingsPanel.Hide();
            }
            else
            {
                GameManager.Instance.LoadMainMenu();
            }
        }

		/// <summary>
		/// Sets isActive to false on every other selection button under the group. The clicked
		/// button is left as it is.
		/// </summary>
		private void CheckButtons(UIScoresSceneButton button, Transform choosedPart)
		{
			foreach (UIScoresSceneButton _button in choosedPart.GetComponentsInChildren<UIScoresSceneButton>()) 
			{
				if (_button != button) 
				{
					_button.isActive = false;
				}
			}
		}

		/// <summary>
		/// Reads the saved record for the current level and stage and writes every label from it.
		/// </summary>
		private void ShowScores()
		{			
			stageObject = GameManager.Instance.SaveGame.GetStageObject (level, stage);

			highScoreText.text = stageObject.HighScore.ToString ();

			perfectText.text = stageObject.PerfectCount.ToString ();
			// Each sum label reads as per-hit points, then the total. With per-hit value P and 12
			// perfect hits it shows "P = 12P".
			perfSumText.text = Utils.Constants.Scores.PERFECT_POINTS + " = " +  (stageObject.PerfectCount * Utils.Constants.Scores.PERFECT_POINTS);

			brilliantText.text = stageObject.BrilliantCount.ToString ();
			brilSumText.text = Utils.Constants.Scores.BRILLIANT_POINTS + " = " + (stageObject.BrilliantCount * Utils.Constants.Scores.BRILLIANT_POINTS);

			goodText.text = stageObject.GoodCount.ToString ();
			goodSumText.text = Utils.Constants.Scores.GOOD_POINTS + " = " + (stageObject.GoodCount * Utils.Constants.Scores.GOOD_POINTS);

			missText.text = stageObject.MissesCount.ToString ();
			missSumText.text = Utils.Constants.Scores.MISS_POINTS + " = " + (stageObject.MissesCount * Utils.Constants.Scores.MISS_POINTS);

            // Shows the combo value plus the combo-miss penalty: ComboMisses times MISS_POINTS
            // times MISS_COMBO_MULTIPLIER.
            comboMissText.text = (stageObject.Combo + (stageObject.ComboMisses * Torvotor.DrumsRealGame.Utils.Constants.Scores.MISS_POINTS*Utils.Constants.Scores.MISS_COMBO_MULTIPLIER)).ToString();

            // A nonzero all-perfect bonus takes the single bonus row. Otherwise the row shows the
            // no-miss bonus, even when that is zero.
            if (stageObject.AllPerfectBonus != 0)
            {
                bonusesNameText.text = "perfect bonus";
                bonusesText.text = stageObject.AllPerfectBonus.ToString();
            }
            else
            {
                bonusesNameText.text = "no miss bonus";
                bonusesText.text = stageObject.NoMissesBonus.ToString();
            }

				lvlBonusText.text = stageObject.LevelBonus.ToString ();
		}
    }
}
