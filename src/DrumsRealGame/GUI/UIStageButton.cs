/*
 * Stage-select button that reads its stage number and level number from digits in object names. It
 * locks itself when its stage is past the last unlocked stage for its level. It also lights up to
 * three star sprites to match the saved star count. Awake sets the first lock state, and Refresh
 * can later unlock the button.
 */
using System;
using UnityEngine;
using Torvotor.DrumsRealGame.Game;
using Torvotor.TorvotorGUI;

namespace Torvotor.DrumsRealGame.GUI
{
	public class UIStageButton : UIStateButton
	{
		int _stageNumber;
		public int stageNumber
		{
			get{
				// Zero means "not parsed yet". The stage digit is the sixth character of this
				// object's name.
				if (_stageNumber==0)
				{
					_stageNumber = Int32.Parse(this.name.Substring(5, 1));
				}
				return _stageNumber;
			}
			
		}

		int _levelNumber;
		public int LevelNumber
		{
			get{
				if (_levelNumber==0)
				{
					// The level digit is the seventh character of the grandparent object's name.
					_levelNumber = Int32.Parse(this.transform.parent.parent.name.Substring(6, 1));
				}
				return _levelNumber;
			}
			
		}

		SpriteRenderer _star1;
		SpriteRenderer star1
		{
			get{
				if (_star1==null)
				{
					_star1=this.transform.Find("Star00").GetComponent<SpriteRenderer>();
				}
				return _star1;
			}
			
		}

		SpriteRenderer _star2;
		SpriteRenderer star2
		{
			get{
				if (_star2==null)
				{
					_star2=this.transform.Find("Star01").GetComponent<SpriteRenderer>();
				}
				return _star2;
			}
			
		}

		SpriteRenderer _star3;
		SpriteRenderer star3
		{
			get{
				if (_star3==null)
				{
					_star3=this.transform.Find("Star02").GetComponent<SpriteRenderer>();
				}
				return _star3;
			}
			
		}

		protected override void Awake()
		{
			base.Awake();
			buttonClickAction = GUIModel.GuiActions.Stage;
			if (stageNumber > GameManager.Instance.SaveGame.GetLastUnlockedStage(LevelNumber))
			{
				this.Collider.enabled=false;
				this.SetOff();
			}
			else
			{
				this.SetOn();
			}
			SetStars();
		}

		public void Refresh()
		{
			// Refresh only unlocks; it never locks a button again.
			if (stageNumber <= GameManager.Instance.SaveGame.GetLastUnlockedStage(LevelNumber))
			{
				this.Collider.enabled=true;
				this.SetOn();
				SetStars();
			}
		}

		void SetStars()
		{
			// Unlocked stages show all three stars faint and locked ones hide them. The saved
			// count then brightens stars from the first: for 2, star1 and star2 turn white and
			// star3 stays faint. Counts outside 1–3 leave the base state.
			if (stageNumber <= GameManager.Instance.SaveGame.GetLastUnlockedStage(LevelNumber))
			{
				DisableStar(star1);
				DisableStar(star2);
				DisableStar(star3);
			}
			else
			{
				HideStar(star1);
				HideStar(star2);
				HideStar(star3);
			}

			switch (GameManager.Instance.SaveGame.GetStarsNumberForLevel(LevelNumber, stageNumber))
			{
				case 3:
					EnableStar(star1);
					EnableStar(star2);
					EnableStar(star3);
					break;
				case 2:
					EnableStar(star1);
					EnableStar(star2);
					break;
				case 1:
					EnableStar(star1);
					break;
			}
		}

		void HideStar(SpriteRenderer star)
		{
			star.color = new Color32(0xFF, 0xFF, 0xFF, 0x00);
		}

		void DisableStar(SpriteRenderer star)
		{
			star.color = new Color32(0xFF, 0xFF, 0xFF, 0x3C);
		}

		void EnableStar(SpriteRenderer star)
		{
			star.color = Color.white;
		}
	}
}
