/*
 * Button that triggers the bonuses action and shows the current bonus by enabling one of three
 * child badges. The badges are found lazily by child name and cached. Each time the button is
 * enabled, it redraws from BonusesController. It then listens to the static bonus-change event
 * until disabled, so the badge tracks changes while it is visible.
 */
using Torvotor.DrumsRealGame.Game;
using Torvotor.TorvotorGUI;
using static Torvotor.TorvotorGUI.GUIModel;
using UnityEngine;

namespace Torvotor.DrumsRealGame.GUI
{
    public class UIBonusesButton : UIButtonClick
    {
        private GameObject _moreLives3;
        private GameObject _moreLives6;
        private GameObject _ComboBooster;
        /// <summary>
        /// Each badge property finds its child by exact name on first use and caches it.
        /// transform.Find returns null for a missing child, so the .gameObject access would then
        /// throw.
        /// </summary>
        private GameObject moreLives3
        {
            get
            {
                if (_moreLives3 == null)
                {
                    _moreLives3 = transform.Find("3MoreLives").gameObject;
                }
                return _moreLives3;
            }
        }

        private GameObject moreLives6
        {
            get
            {
                if (_moreLives6 == null)
                {
                    _moreLives6 = transform.Find("6MoreLives").gameObject;
                }
                return _moreLives6;
            }
        }

        private GameObject comboBooster
        {
            get
            {
                if (_ComboBooster == null)
                {
                    _ComboBooster = transform.Find("ComboBooster").gameObject;
                }
                return _ComboBooster;
            }
        }



        /// <summary>
        /// Reports true regardless of any bonus state.
        /// </summary>
        public bool BonusActive
        {
            get
            {
                return true;
            }
        }

        void Awake()
        {
            base.Awake();

            buttonClickAction = GuiActions.Bonuses;

            // All badges start hidden, and OnEnable then shows the right one.
            comboBooster.SetActive(false);
            moreLives6.SetActive(false);
            moreLives3.SetActive(false);
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // Redrawing before subscribing means a bonus that changed while this button was
            // disabled is shown at once.
            BonusesController_OnBonusChange();

            BonusesController.OnBonusChange += BonusesController_OnBonusChange;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            // The event is static, so without this it would keep calling into a disabled or
            // destroyed button.
            BonusesController.OnBonusChange -= BonusesController_OnBonusChange;
        }

        #region Events

        void BonusesController_OnBonusChange()
        {
            // Hiding all three first keeps at most one badge visible. MoreMisses shows the 3 badge
            // and MoreMoreMisses the 6 badge; any other kind leaves none shown.
            comboBooster.SetActive(false);
            moreLives6.SetActive(false);
            moreLives3.SetActive(false);

            switch (BonusesController.GetCurrentBonus())
            {
                case BonusesController.BonusesKind.ComboBooster:
                    comboBooster.SetActive(true);
                    break;
                case BonusesController.BonusesKind.MoreMisses:
                    moreLives3.SetActive(true);
                    break;
                case BonusesController.BonusesKind.MoreMoreMisses:
                    moreLives6.SetActive(true);
                    break;
                default:
                    break;
            }
        }

        #endregion
    }
}
