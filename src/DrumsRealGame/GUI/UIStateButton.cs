/*
 * Base two-state button that shows either its "On" or its "Off" child. Setting IsActive swaps
 * which child is visible. A press toggles the state only when ActiveClick is true, which
 * subclasses must set, since it defaults to false.
 */
using UnityEngine;
using Torvotor.TorvotorGUI;

namespace Torvotor.DrumsRealGame.GUI
{
	public class UIStateButton : UIButtonClick
	{

		protected bool isActive;
		public bool IsActive
		{
			set
			{
				isActive = value;
				if (isActive)
				{
					SetOn();
				}
				else
				{
					SetOff();
				}
			}
			get
			{
				return isActive;
			}
		}
		
		protected bool activeClick;
		public bool ActiveClick
		{
			set
			{
				activeClick = value;

			}
			get
			{
				return activeClick;
			}
		}
		
		Transform buttonOn;
		Transform buttonOff  ;
		
		Transform ButtonOn
		{
			get
			{
				if (buttonOn == null)
				{
					buttonOn = this.transform.Find("On");
				}
				return buttonOn;
			}
		}
		
		Transform ButtonOff
		{
			get
			{
				if (buttonOff == null)
				{
					buttonOff = this.transform.Find("Off");
				}
				return buttonOff;
			}
		}
		
		protected override void Awake()
		{
			base.Awake();
			// Starts showing Off, which matches isActive's default of false.
			SetOff();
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

		protected virtual void pressGesture_Pressed(object sender, System.EventArgs e)
		{
			if (ActiveClick)
			{
				// Goes through the setter, so the visible child follows the new state.
				IsActive=!IsActive;
			}

		}
		
		protected void SetOn()
		{
			// Hiding one child before showing the other leaves exactly one visible.
			ButtonOff.gameObject.SetActive(false);
			ButtonOn.gameObject.SetActive(true);
		}
		
		protected void SetOff()
		{
			ButtonOn.gameObject.SetActive(false);
			ButtonOff.gameObject.SetActive(true);
		}

	}
}
