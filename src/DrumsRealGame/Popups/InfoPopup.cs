/*
 * A full-screen popup with three alternative sections: a text message, a demo part and a rescue
 * part. Callers pick the section through SetInfo. Button clicks close it, and CloseRescue also
 * hands over to the game's end-game popup.
 */
using Torvotor.DrumsRealGame.Game;
using Torvotor.TorvotorGUI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Torvotor.DrumsRealGame.Popups
{
    public class InfoPopup : PopupBase
    {
        public enum VisiblePart
        {
            INFO, DEMO, RESCUE
        };

        private Transform infoPart;
        private Transform demoPart;
        private Transform rescuePart;
        private Text infoText;

        void Awake()
        {
            // This is set before base.Awake, which uses the value as the z coordinate, so this
            // popup sits at z = -90 instead of the default -50.
            yFinalPosition = -90f;
            base.Awake();
        }

        void OnEnable()
        {
            UIBaseButton.ButtonClicked += new EventHandler<EventArgs>(UIBaseButton_ButtonClicked);
        }

        void OnDisable()
        {
            UIBaseButton.ButtonClicked -= new EventHandler<EventArgs>(UIBaseButton_ButtonClicked);
        }

        void Start()
        {
            // The section references are only filled here, so SetInfo must not be called before
            // Start has run.
            infoPart = FullScreenPopup.transform.Find("Back/Canvas/InfoPart");
            infoText = infoPart.GetComponentInChildren<Text>();

            demoPart = FullScreenPopup.transform.Find("Back/Canvas/DemoPart");
            rescuePart = FullScreenPopup.transform.Find("Back/Canvas/RescuePart");
        }

        public void SetInfo(VisiblePart visiblePart, string text = "")
        {
            // All three sections are hidden first so that at most one shows; the text argument is
            // used only for INFO.
            demoPart.gameObject.SetActive(false);
            infoPart.gameObject.SetActive(false);
            rescuePart.gameObject.SetActive(false);

            switch (visiblePart)
            {
                case VisiblePart.DEMO:
                    demoPart.gameObject.SetActive(true);
                    break;
                case VisiblePart.INFO:
                    infoText.text = text;
                    infoPart.gameObject.SetActive(true);
                    break;
                case VisiblePart.RESCUE:
                    rescuePart.gameObject.SetActive(true);
                    break;
            }
        }

        void UIBaseButton_ButtonClicked(object sender, EventArgs e)
        {
            UIBaseButton tmpUIButton = sender as UIBaseButton;

            switch (tmpUIButton.buttonClickAction)
            {
                case GUIModel.GuiActions.CloseInfoPopup:
                    Hide();
                    break;

                case GUIModel.GuiActions.CloseRescue:
                    Hide();
                    GameController.Instance.ShowEndGamePopup();
                    break;
            }
        }
    }
}
