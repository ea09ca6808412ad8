/*
 * Free-play button whose collider is switched off at Start while its level, read from the parent's
 * name, is still locked, so it cannot be touched.
 */
using Torvotor.DrumsRealGame.Game;
using UnityEngine;
using UnityEngine.UI;

namespace Torvotor.DrumsRealGame.GUI
{
    public class UIFreePlayBtn : UIButtonClickTransform
    {
        private int _levelNumber = 0;
        public int LevelNumber
        {
            get 
            {
                // 0 marks the value as not yet parsed, so the digit at index 6 of the parent's
                // name is read on first access. A level of 0 is re-parsed on every read.
                if (_levelNumber == 0)
                {
                    _levelNumber = int.Parse(transform.parent.name.Substring(6, 1));
                }
                return _levelNumber; 
            }
        }

        protected override void Start()
        {
            base.Start();

            int levelNo = int.Parse(transform.parent.name.Substring(6, 1));

            if (levelNo > GameManager.Instance.SaveGame.GetLastUnlockedLevel())
            {
                Collider.enabled = false;
            }
        }
    }
}
