/*
 * Styles a scores-screen text button as active or inactive through its Outline and Text colours,
 * and passes every press to the ScoresSceneController found among its parents. The active state is
 * not stored anywhere; it is read back from the outline colour. Buttons in the Levels part take
 * their label from a digit in their own object name.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Torvotor.TorvotorGUI;
using Torvotor.DrumsRealGame.Game.Levels;
using Torvotor.DrumsRealGame.Game;
using Torvotor.DrumsRealGame.Utils;

namespace Torvotor.DrumsRealGame.GUI
{
	public class UIScoresSceneButton : UIButtonClick
	{

		public enum PanelPart { Difficulty, Stage, Levels }
		public PanelPart panelPart;

		private ScoresSceneController scoresSceneController;
		private Text _text;
		private Outline _outline;

		private Color deactiveColor = new Color32(0xFF, 0xFF, 0xFF, 0xAD);
		private Color deactiveOutline = new Color32(0x00, 0x0, 0x0, 0x58);
		private Color activeOutline = new Color32(0x00, 0x00, 0x00, 0x64);

		private Text text
		{
			get
			{
				if (_text==null)
				{
					_text = this.GetComponent<Text>();
				}
				return _text;

			}
		}

		private Outline outline
		{
			get
			{
				if (_outline==null)
				{
					_outline = this.GetComponent<Outline>();
				}
				return _outline;

			}
		}

		public bool isActive
		{
			get
			{
				// Only an exact match with activeOutline counts as active, so setting effectColor
				// anywhere other than EnableButton changes what this returns.
				if (outline.effectColor == activeOutline)
				{ return true; }
				return false;
			}
			set
			{
				if (value)
				{ EnableButton(); }
				else
				{ DisableButton(); }
			}

		}

		protected void Awake()
		{
			base.Awake();
			buttonClickAction = GUIModel.GuiActions.ScoresButton;

			scoresSceneController = GetComponentInParent<ScoresSceneController>();
			if (panelPart == PanelPart.Levels)
			{
				// The ninth character of the name must be a digit: for example, '3' gives the
				// label "3. " plus LevelNames[2]. A shorter name or a non-digit there makes
				// Substring or Parse throw.
				int index = Int32.Parse(this.name.Substring(8, 1));
				text.text = index.ToString() +". "+ Constants.GameModel.LevelNames[index-1];
			}

			// Every button starts inactive, whatever its part.
			DisableButton();
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			pressGesture.Pressed += pressGesture_Pressed;
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			pressGesture.Pressed -= pressGesture_Pressed;
		}

		protected virtual void pressGesture_Pressed(object sender, EventArgs e)
		{
			// The button is styled active before the controller hears of the press, so the
			// controller already sees isActive as true.
			if (!isActive)
			{ EnableButton(); }
			scoresSceneController.ScoresButtonClick(this);
		}

		public void DisableButton()
		{

			outline.effectColor = deactiveOutline;
			text.color = deactiveColor;

		}

		public void EnableButton()
		{
			outline.effectColor = activeOutline;
			text.color = Color.white;
		}
	}
}
