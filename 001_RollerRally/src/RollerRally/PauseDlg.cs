/*
 * Pause dialog that wires the music and effects toggles, a return-to-map button, and an obstacle
 * button whose press runs the resume callback.
 */
using UnityEngine;

namespace RollerRally
{
	public class PauseDlg : Dlg
	{		
		#region GameObjects
		
		public ToggleBtn musicBtn;
		public ToggleBtn sfxBtn;
		
		[SerializeField] private Btn mapBtn;
		[SerializeField] private Btn obstacle;

		#endregion
		
		public void InitPauseDlg(System.Action toggleMusic, System.Action toggleSfx, System.Action backToMap, System.Action resume)
		{
			mapBtn.Init(backToMap);
			
			musicBtn.Init(toggleMusic);
			sfxBtn.Init(toggleSfx);
			
			obstacle.Init(resume);
		}
	}
}
