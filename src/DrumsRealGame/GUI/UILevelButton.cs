/*
 * Level-select button that takes its level from its own name. It disables its collider when that
 * level is beyond the last unlocked one, and tints its sprites and label white or grey to match.
 */
using Torvotor.DrumsRealGame.Game;
using static Torvotor.TorvotorGUI.GUIModel;
using UnityEngine;
using UnityEngine.UI;

namespace Torvotor.DrumsRealGame.GUI
{
    public class UILevelButton : UIButtonClickTransform
    {
        [HideInInspector]
        public int levelNumber;
        private Text levelText;
        private Color32 baseTextColor;

        protected override void Awake()
        {
            base.Awake();

            buttonClickAction = GuiActions.Level;
            // The level is the single digit at index 8 of the object's name. It is set here rather
            // than in the Inspector.
            levelNumber = int.Parse(name.Substring(8, 1));
            levelText = GetComponentInChildren<Text>();
            baseTextColor = levelText.color;

            if (levelNumber > GameManager.Instance.SaveGame.GetLastUnlockedLevel())
            {
                Collider.enabled = false;
            }
            // The look follows the collider's state, so a collider already disabled before this
            // point also greys the button.
            ChangeSprite(Collider.enabled);


        }

        private void ChangeSprite(bool enabled)
        {
            var colors = GetComponentsInChildren<SpriteRenderer>();
            foreach (var item in colors)
            {
                // The label colour is set inside this loop, so it changes only if at least one
                // child SpriteRenderer exists.
                if (enabled)
                {
                    item.color = Color.white;
                    levelText.color = baseTextColor;
                }
                else
                {
                    item.color = Color.gray;
                    levelText.color = Color.gray;
                }
            }
        }
    }
}
