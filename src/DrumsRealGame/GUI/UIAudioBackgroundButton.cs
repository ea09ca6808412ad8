/*
 * Song-selection button for one level. It takes the level number from the GameObject's name,
 * compares it with the last unlocked level in the save game, and uses it to pick the song title
 * shown in the child Text. Locked buttons draw all child images and the label at half opacity,
 * while unlocked ones keep white images and the label's original colour. The title is a level
 * constant split at capital letters and lowercased.
 */
using Torvotor.DrumsRealGame.Game;
using Torvotor.DrumsRealGame.Utils;
using static Torvotor.TorvotorGUI.GUIModel;
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
namespace Torvotor.DrumsRealGame.GUI
{
    public class UIAudioBackgroundButton : UIStateButton
    {
        public int levelNumber;
        public bool Active;

        private Text text;
        private Color32 baseTextColor;
        private Color deactiveColor = new Color(1f, 1f, 1f, 0.5f);

        protected override void Awake()
        {
            base.Awake();

            buttonClickAction = GuiActions.ChooseAudio;
            // The level is the single character at index 3 of the object name, so a fourth
            // character of 3 gives level 3; int.Parse throws if that character is not a digit.
            levelNumber = int.Parse(name.Substring(3, 1));

            // Levels up to and including the last unlocked one are active.
            if (levelNumber > GameManager.Instance.SaveGame.GetLastUnlockedLevel())
            {
                Active = false;
            }
            else
            {
                Active = true;
            }

            text = GetComponentInChildren<Text>();
            text.text = GetAudioName().ToLower();
            // The label's starting colour is saved so ChangeSprite can restore it.
            baseTextColor = text.color;
            ActiveClick = false;
            ChangeSprite(Active);
        }

        private void ChangeSprite(bool enabled)
        {
            var colors = GetComponentsInChildren<Image>();
            foreach (var item in colors)
            {
                if (enabled)
                {
                    item.color = Color.white;
                    text.color = baseTextColor;
                }
                else
                {
                    item.color = deactiveColor;
                    text.color = deactiveColor;
                }
            }
        }

        private string GetAudioName()
        {
            string songName = string.Empty;
            // Only levels 1 to 5 have titles; any other number leaves songName empty.
            switch (levelNumber)
            {
                case 1:
                    songName = Constants.SongNames.LEVEL_1;
                    break;
                case 2:
                    songName = Constants.SongNames.LEVEL_2;
                    break;
                case 3:
                    songName = Constants.SongNames.LEVEL_3;
                    break;
                case 4:
                    songName = Constants.SongNames.LEVEL_4;
                    break;
                case 5:
                    songName = Constants.SongNames.LEVEL_5;
                    break;
            }
            return SplitCamelCase(songName);
        }

        private string SplitCamelCase(string source)
        {
            string result = string.Empty;
            // The lookbehind blocks a split at the very start, so the text breaks only before
            // inner capitals: MySong gives My and Song.
            var split = Regex.Split(source, @"(?<!^)(?=[A-Z])");

            foreach (var item in split)
            {
                // Every part gets a trailing space, so MySong becomes "My Song " with a space at
                // the end.
                result += item + " ";
            }
            
            return result;
        }
    }
}
