/*
 * Level selection dialog that adds a back button and shows either the confirm button or a lock,
 * depending on whether time mode is unlocked.
 */
using UnityEngine;

namespace RollerRally
{
	public class LevelDlg : Dlg
	{
		#region GameObjects
		
		public Btn backBtn;
		public GameObject goldCarrot;
		public GameObject locker;
		
		#endregion
	
		public void InitLevelDlg(System.Action onBackBtn, bool isTimeModeUnlocked)
		{			
 			backBtn.Init(onBackBtn);
     	
			if (isTimeModeUnlocked==true)
			{	
				confirmBtn.renderer.enabled=true;
				locker.SetActive(false);
			}
			else
			{
				confirmBtn.renderer.enabled=false;
				locker.SetActive(true);
			}
		}

		/// <summary>
		/// The back button's collider is turned off and on with the dialog's visibility.
		/// </summary>
		public override void OnHide()
		{
			backBtn.collider.enabled=false;
		}
		public override void OnHide(float time)
		{
			backBtn.collider.enabled=false;
		}
		
		public override void OnShow()
		{
			backBtn.collider.enabled=true;
		}
	}
}
