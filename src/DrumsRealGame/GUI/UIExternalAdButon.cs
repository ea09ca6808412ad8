/*
 * Button carrying an assignable iOS sprite that is not read here; Start only runs the base
 * start-up.
 */
using UnityEngine;
using Torvotor.TorvotorGUI;

namespace Torvotor.DrumsRealGame.GUI
{
    public class UIExternalAdButon : UIButtonClick
    {
        public Sprite iOSSprite;

        protected override void Start()
        {
            base.Start();
        }
    }
}
