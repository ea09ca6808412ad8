/*
 * Shows the current level and stage numbers on two Text labels by adding each number to the
 * label's authored text. While enabled it refreshes the level label on
 * GameController.OnLevelChange and the stage label on OnStageChange; Start shows stage 0 and the
 * current level once.
 */
using Torvotor.DrumsRealGame.Game;
using UnityEngine;
using UnityEngine.UI;

namespace Torvotor.DrumsRealGame.Popups
{
	public class InfoPanel : MonoBehaviour {
        private string baseStageTxt;
        private string basePartTxt;
        private Text _stageTxt;
        private Text stageTxt
        {
            get
            {
                // The first access finds the label and caches its authored text plus a space as
                // the prefix.
                if (_stageTxt == null)
                {
                    _stageTxt = transform.Find("Canvas/StageText").GetComponent<Text>();
                    baseStageTxt = _stageTxt.text + " ";
                }

                return _stageTxt;
            }
        }

        private Text _partTxt;
        private Text partTxt
        {
            get
            {
                if (_partTxt == null)
                {
                    _partTxt = transform.Find("Canvas/PartText").GetComponent<Text>();
                    basePartTxt = _partTxt.text + " ";
                }

                return _partTxt;
            }
        }

        void OnEnable()
        {
            GameController.OnLevelChange += GameController_OnLevelChange;
            GameController.OnStageChange += GameController_OnStageChange;
        }

        void OnDisable()
        {
            GameController.OnLevelChange -= GameController_OnLevelChange;
            GameController.OnStageChange -= GameController_OnStageChange;
        }

        void Start ()
        {
            partTxt.text = basePartTxt + 0 ;

            GameController_OnLevelChange();
        }

        void GameController_OnLevelChange()
        {
            // The stageTxt getter is evaluated before the right-hand side, and that sets
            // baseStageTxt on first use; for example, authored text "Stage" with CurrentLvl 3
            // gives "Stage 3".
            stageTxt.text = baseStageTxt + GameController.Instance.CurrentLvl;
        }

        void GameController_OnStageChange()
        {
            partTxt.text = basePartTxt + GameController.Instance.CurrentStage;
        }
	}
}
