using Torvotor.TorvotorGUI;
using System;
using UnityEngine;

namespace Torvotor.TorvotorGUI
{
    /// <summary>
    /// Base button.
    /// </summary>
    public class UIBaseButton : MonoBehaviour
    {

        #region Inspector

        /// <summary>
        /// The button click action.
        /// </summary>
        public GUIModel.GuiActions buttonClickAction;

        #endregion



        #region public events
        /// <summary>
        /// Occurs when button clicked.
        /// </summary>
        public static event System.EventHandler<System.EventArgs> ButtonClicked
        {
            add { buttonClickedInvoker += value; }
            remove { buttonClickedInvoker -= value; }
        }

        /// <summary>
        /// The button clicked invoker.
        /// </summary>
        public static System.EventHandler<System.EventArgs> buttonClickedInvoker;
        #endregion

        #region methods

        protected virtual void TouchDown(TouchScript.Hit.ITouchHit2D touch)
        {

        }

        protected virtual void TouchMove(TouchScript.Hit.ITouchHit2D touch)
        {

        }

        /// <summary>
        /// Raises the touch called when the touch object on the object is released
        /// </summary>
        /// <param name="touch">Touch.</param>
        protected virtual void TouchUp(TouchScript.Hit.ITouchHit2D touch)
        {

        }

        protected virtual void Start()
        {
        }

        protected virtual void OnEnable()
        {

        }

        protected virtual void OnDisable()
        {

        }


        #endregion



        #region protected methods

        protected virtual void ButtonClick()
        {
            if (buttonClickedInvoker != null)
            {
                buttonClickedInvoker(this, new System.EventArgs());
            }
        }


        #endregion

    }

}
