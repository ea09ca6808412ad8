/*
 * Dims a stage label's image and text to half opacity when the stage's level is above the last
 * unlocked level in the save game. The check runs once, on Awake. Unlocked labels keep their
 * original colours.
 */
using Torvotor.DrumsRealGame.Game;
using UnityEngine;
using UnityEngine.UI;

namespace Torvotor.DrumsRealGame.GUI
{
    public class StageLabel : MonoBehaviour
    {
        private Color imgColorBase;
        private Color imgColorDeactive;
        private Color txtColorBase;
        private Color txtColorDeactive;
        private Image img;
        private Text txt;
        private int levelNo;

        void Awake()
        {
            img = GetComponentInChildren<Image>();
            txt = GetComponentInChildren<Text>();
            imgColorBase = img.color;
            txtColorBase = txt.color;
            imgColorDeactive = new Color(imgColorBase.r, imgColorBase.g, imgColorBase.b, 0.5f);
            txtColorDeactive = new Color(txtColorBase.r, txtColorBase.g, txtColorBase.b, 0.5f);
            // The level is the single digit at index 6 of the parent's name, so a seventh
            // character of '4' gives 4. A shorter name or a non-digit there throws.
            levelNo = int.Parse(transform.parent.name.Substring(6, 1));

            if (levelNo > GameManager.Instance.SaveGame.GetLastUnlockedLevel())
            {
                img.color = imgColorDeactive;
                txt.color = txtColorDeactive;
            }
        }
    }
}
