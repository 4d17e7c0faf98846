/*
 * Dialog showing the stored counts of the four item kinds, read from PlayerPrefs; InitInfo applies
 * the shared font once, and RefreshNums can be called again after counts change.
 */
using UnityEngine;

namespace RollerRally
{
	public class StoreInfoDlg : Dlg
	{
		[SerializeField] private TextMesh boostNum;
		[SerializeField] private TextMesh teleportNum;
		[SerializeField] private TextMesh rebornNum;
		[SerializeField] private TextMesh shieldNum;

		void Start()
		{
			// Keeps the position the dialog was placed at in the scene as showPos.
			showPos = transform.position;
		}

		public void InitInfo()
		{
			if ( Config.defaultFont != null )
			{
				boostNum.font 		= Config.defaultFont;
				teleportNum.font	= Config.defaultFont;
				rebornNum.font		= Config.defaultFont;
				shieldNum.font		= Config.defaultFont;
			}

			RefreshNums();
		}
		
		public void RefreshNums()
		{
			// Keys never set show as 0.
			boostNum.text 		= PlayerPrefs.GetInt("BoostItem", 0).ToString();
			teleportNum.text 	= PlayerPrefs.GetInt("TeleportItem", 0).ToString();
			rebornNum.text 		= PlayerPrefs.GetInt("RebornItem", 0).ToString();
			shieldNum.text 		= PlayerPrefs.GetInt("ShieldItem", 0).ToString();
		}
	}
}
