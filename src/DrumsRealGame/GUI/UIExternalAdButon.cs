using UnityEngine;
using TouchScript.Gestures.Simple;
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
