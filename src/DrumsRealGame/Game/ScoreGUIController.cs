/*
 * Shows the score and miss count as text labels, each built from the label's original text plus
 * the current number from ScoreController. The labels and the ScreenRelativePosition component are
 * fetched lazily, and their starting values are captured on first access. Later updates therefore
 * append to the original prefix instead of the last number. OnEnable subscribes to the change
 * events and OnDisable unsubscribes, while Start fills both labels once. When banners are allowed,
 * the horizontal margin is widened by the banner height.
 */
using GleyPlugins.Torvotor;
using Torvotor.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Torvotor.DrumsRealGame.Game
{
	public class ScoreGUIController : MonoBehaviour
	{
		private string baseScoreText;
		private string baseMissesText;

		private float bannerMargin;

		private ScreenRelativePosition _screenRelativePos;
        private ScreenRelativePosition screenRelativePos
        {
            get
            {
                if (_screenRelativePos == null)
                {
                    _screenRelativePos = GetComponent<ScreenRelativePosition>();
                    // The nested get returns at once because the field is already set, so the
                    // original margin is captured a single time.
                    baseRelativePos = screenRelativePos.horizontalMargin;
                }
                return _screenRelativePos;
            }
        }
		private float baseRelativePos;

        private Text _scoreText;
        private Text scoreText
        {
            get
            {
                if (_scoreText == null)
                {
                    _scoreText = transform.Find("Score").GetComponent<Text>();
                    baseScoreText = _scoreText.text;
                }
                return _scoreText;
            }
        }

        private Text _missesText;
        private Text missesText
        {
            get
            {
                if (_missesText == null)
                {
                    _missesText = transform.Find("Misses").GetComponent<Text>();
                    baseMissesText = _missesText.text;
                }
                return _missesText;
            }
        }

        void Start()
		{
			// Sets both labels from the current values without waiting for a change event.
			ScoreController_OnMisesChange();
            ScoreController_OnScoreChange();
		}

		private void OnEnable()
		{
			ScoreController.OnScoreChange += ScoreController_OnScoreChange;
			ScoreController.OnMissesChange += ScoreController_OnMisesChange;
			if (AdsManager.AllowToShowBanner == true)
			{
				AdMobManager_OnBannerLoaded();
			}
		}

		private void OnDisable()
		{
			ScoreController.OnScoreChange -= ScoreController_OnScoreChange;
			ScoreController.OnMissesChange -= ScoreController_OnMisesChange;
		}

		private void AdMobManager_OnBannerLoaded()
		{
			bannerMargin = AdsManager.Instance.GetBannerHeightMainCameraUnits();
			// Adding to the captured base rather than the current margin keeps repeated enables
			// from stacking; base 0.5 plus banner 1.2 gives 1.7 every time.
			screenRelativePos.horizontalMargin = baseRelativePos + bannerMargin;
		}

		private void ScoreController_OnMisesChange()
		{
			missesText.text = baseMissesText + ScoreController.Misses;
		}

		private void ScoreController_OnScoreChange()
		{
			// The scoreText getter runs before baseScoreText is read, so the prefix is already
			// captured; "Score: " with 12 gives "Score: 12".
			scoreText.text = baseScoreText + ScoreController.Score;
		}
	}
}
