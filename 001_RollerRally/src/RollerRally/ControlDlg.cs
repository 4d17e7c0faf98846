/*
 * A dialog for choosing one of two control schemes: its buttons pass index 0 or 1 to the supplied
 * callback, and OnSelect greys out the button that was not picked.
 */
using UnityEngine;

namespace RollerRally
{
	public class ControlDlg : Dlg 
	{
		public TextMesh oneTouchLabel;
		public TextMesh advancedLabel;
		
		public TextMesh oneTouchInfo1;
		public TextMesh oneTouchInfo2;
		public TextMesh advancedInfo1;
		public TextMesh advancedInfo2;
		
		public Btn oneTouchBtn;
		public Btn advancedBtn;
		
		public void InitControlDlg(System.Action<int> setController)
		{
			if (oneTouchBtn) oneTouchBtn.Init(()=>{ setController(0); });
			if (advancedBtn) advancedBtn.Init(()=>{ setController(1); });
		}
		
		// 0 == oneTouchBtn, 1 == advancedBtn
		public void OnSelect(int num)
		{
			// Any value other than 1, including 0, highlights the first button.
			if (num==1)
			{
				oneTouchBtn.renderer.material.color=Color.gray;
				advancedBtn.renderer.material.color=Color.white;
			}
			else
			{
				oneTouchBtn.renderer.material.color=Color.white;
				advancedBtn.renderer.material.color=Color.gray;
			}
		}
	}
}
