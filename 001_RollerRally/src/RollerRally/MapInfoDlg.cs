/*
 * Panel showing medal and carrot counts and a percentage, which toggles between shown and a partly
 * hidden spot at leaveBtnHidePos. isHiding records the current state. The Show and Hide hooks keep
 * isHiding in step when the base methods move the panel.
 */
using UnityEngine;

namespace RollerRally
{
	public class MapInfoDlg : Dlg
	{
		[SerializeField] private TextMesh goldNum;
		[SerializeField] private TextMesh sliverNum;
		[SerializeField] private TextMesh bronzeNum;
		[SerializeField] private TextMesh carrotNum;
		
		[SerializeField] private TextMesh percentage;
		
		[SerializeField] private Transform leaveBtnHidePos;
		
		public bool isHiding=true;

		
		private void Start()
		{
			// Captures showPos again in Start, replacing the value stored in Awake.
			showPos=transform.position;
		}
		
		public void InitMapInfo(int gold, int sliver, int bronze, int carrot, string percent)
		{
			if (Config.defaultFont!=null)
			{
				goldNum.font=Config.defaultFont;
				sliverNum.font=Config.defaultFont;
				bronzeNum.font=Config.defaultFont;
				carrotNum.font=Config.defaultFont;

				percentage.font=Config.defaultFont;
			}
			
			goldNum.text=gold.ToString();
			sliverNum.text=sliver.ToString();
			bronzeNum.text=bronze.ToString();
			carrotNum.text=carrot.ToString();
			
			percentage.text=percent;
		}
		
		public void LeaveBtnHide()
		{
			// Moves to leaveBtnHidePos with no forward offset and without calling OnHide;
			// TogglePanel sets isHiding itself.
			ITween.iTween.MoveTo(gameObject, leaveBtnHidePos.position, moveTime);
			ITween.iTween.RotateTo(confirmBtn.gameObject, Vector3.zero, moveTime);
			
			if (confirmBtn) confirmBtn.enabled=false;
			if (cancelBtn) cancelBtn.enabled=false;
		}
		
		public void TogglePanel()
		{
			if (isHiding)
			{
				Show();
				isHiding=false;
				// The confirm button turns 180 degrees about z while the panel is open, and
				// LeaveBtnHide turns it back to zero.
				ITween.iTween.RotateTo(confirmBtn.gameObject, Vector3.forward*180, moveTime);
			}
			else
			{
				LeaveBtnHide();
				isHiding=true;
			}
		}
		
		public override void OnHide()
		{
			isHiding=true;
		}
		public override void OnHide(float time)
		{
			isHiding=true;
		}
		
		public override void OnShow()
		{
			isHiding=false;
		}
	}
}
