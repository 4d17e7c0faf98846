/*
 * In-game heads-up display built on Dlg. It wires the steering, jump and item buttons to gameplay
 * callbacks, switches each button and its flash marker on or off, and shows item counts. It also
 * animates score and landing messages. The score and landing text pop from zero scale back to the
 * scales saved in Start, so Start must run before AddScore or OnLanding. The landing text reuses
 * the inherited info field.
 */
using UnityEngine;
using System.Collections;

namespace RollerRally
{
	public class GameHUD : Dlg
	{
		#region GameObjects
		
		[SerializeField] private Btn leftBtn;
		[SerializeField] private Btn rightBtn;
		[SerializeField] private Btn jumpBtn;
		[SerializeField] private Btn boostBtn;
		[SerializeField] private Btn teleportBtn;
		[SerializeField] private Btn shieldBtn;
		[SerializeField] private GameObject jumpFlash;
		[SerializeField] private GameObject boostFlash;
		[SerializeField] private GameObject teleportFlash;
		[SerializeField] private TextMesh boostNum;
		[SerializeField] private TextMesh teleportNum;
		[SerializeField] private TextMesh shieldNum;
		
		[SerializeField] private TextMesh scoreLabel;
		[SerializeField] private TextMesh score;		// score count
		[SerializeField] private TextMesh scoreAdd;		// show score add
		
		#endregion
	
		// properties
		private Vector3 originalScoreScale;		// use in Start for score animation
		private Vector3 originalInfoScale;		// use in Start for landing animation
	


		
		private void Start()
		{
			originalScoreScale=score.transform.localScale;
			originalInfoScale=info.transform.localScale;
		}

		public void InitGameHUD(
			System.Action jump, System.Action holdJump, System.Action releaseJump, 
			System.Action turnLeft, System.Action turnRight, 
			System.Action onBoost, System.Action onTeleport, System.Action onShield,
			string label)
		{
			// Only the jump button gets press, hold and release callbacks; the others get a single
			// action each.
			jumpBtn.Init(jump, holdJump, releaseJump);
			
			leftBtn.Init(turnLeft);
			rightBtn.Init(turnRight);
			
			boostBtn.Init(onBoost);
			teleportBtn.Init(onTeleport);
			shieldBtn.Init(onShield);
			
			// The font is applied only when a default font is set; otherwise the meshes keep their
			// own.
			if (Config.defaultFont!=null)
			{
				boostNum.font=Config.defaultFont;
				teleportNum.font=Config.defaultFont;
				shieldNum.font=Config.defaultFont;

				scoreLabel.font=Config.defaultFont;
				score.font=Config.defaultFont;
				scoreAdd.font=Config.defaultFont;
			}
			
			scoreLabel.text=label;
		}
		public void ShowControlBtns(bool isShowAdvancedModeBtns)
		{
			// The steering buttons are active only when the flag is true.
			if (isShowAdvancedModeBtns)	
			{
				leftBtn.gameObject.SetActive(true);
				rightBtn.gameObject.SetActive(true);
			}
			else 
			{
				leftBtn.gameObject.SetActive(false);
				rightBtn.gameObject.SetActive(false);
			}
		}
		
		#region Show Jump Btn
		
		public void ShowJumpBtn(bool isShow)
		{
			if (isShow==true)	
			{
				jumpBtn.gameObject.SetActive(true);
			}
			else 
			{
				jumpBtn.gameObject.SetActive(false);
			}
		}
		public void ToggleJumpFlash(bool isShow)
		{			
			if (isShow==true)	
			{
				jumpFlash.gameObject.SetActive(true);
			}
			else
			{
				jumpFlash.gameObject.SetActive(false);
			}
		}
		
		#endregion
		
		#region Show Boost Btn
		
		public void ShowBoostItemBtn(bool hasItem)
		{	
			if (hasItem==true)	
			{
				boostBtn.gameObject.SetActive(true);
			}
			else 
			{
				boostBtn.gameObject.SetActive(false);
			}
		}
		
		public void ToggleBoostItemFlash(bool isShow)
		{
			
			if (isShow==true)	
			{
				boostFlash.gameObject.SetActive(true);
			}
			else
			{
				boostFlash.gameObject.SetActive(false);
			}
		}
		#endregion
		
		#region Show Teleport Btn
		
		public void ShowTeleportItemBtn(bool hasItem)
		{
			if (hasItem==true)	
			{
				teleportBtn.gameObject.SetActive(true);
			}
			else 
			{
				teleportBtn.gameObject.SetActive(false);
			}
		}
		
		#endregion
		
		#region Show Shield Btn
		
		public void ShowShieldItemBtn(bool hasItem)
		{
			if (hasItem==true)	
			{
				shieldBtn.gameObject.SetActive(true);
			}
			else 
			{
				shieldBtn.gameObject.SetActive(false);
			}
		}
		
		#endregion
		
		public void ToggleTeleportItemFlash(bool isShow)
		{
			
			if (isShow==true)	
			{
				teleportFlash.gameObject.SetActive(true);
			}
			else
			{
				teleportFlash.gameObject.SetActive(false);
			}
		}
		public void SetBoostNum(string boostInfo)
		{
			boostNum.text=boostInfo;
		}
		
		public void SetTeleportNum(string teleportInfo)
		{
			teleportNum.text=teleportInfo;
		}
		
		public void SetShieldNum(string shieldInfo)
		{
			shieldNum.text=shieldInfo;
		}
		public void OnLanding(string landingInfo)
		{
			info.text=landingInfo;
			// Stopping by name before restarting keeps only one landing animation running. This
			// works only because the coroutine is started by its string name.
			StopCoroutine("ShowLanding");
			StartCoroutine("ShowLanding");
		}
		
		IEnumerator ShowLanding()
		{
			info.renderer.enabled=true;
			
			info.transform.localScale=Vector3.zero;
			
			// Elastic pop from zero back to the saved scale over one second, while the text stays
			// visible for three seconds in all.
			ITween.iTween.ScaleTo(info.gameObject, ITween.iTween.Hash("scale", originalInfoScale, "islocal", true, "easetype", ITween.iTween.EaseType.easeOutElastic, "time", 1f));	
			yield return new WaitForSeconds(3);
			info.renderer.enabled=false;
		}
		
		public void AddScore(string addScoreNum, int scoreNum)
		{
			scoreAdd.text=addScoreNum;
			score.text=scoreNum.ToString();
			
			// Resetting to zero scale first makes every update restart the pop, even in the middle
			// of an animation.
			score.transform.localScale=Vector3.zero;
			
			ITween.iTween.ScaleTo(score.gameObject, ITween.iTween.Hash("scale", originalScoreScale, "islocal", true, "easetype", ITween.iTween.EaseType.easeOutElastic, "time", .5f));	
			
			// Each call starts its own fade coroutine, alongside any that are still running.
			StartCoroutine(ShowAddScore());
			
		}
		
		IEnumerator ShowAddScore()
		{
			scoreAdd.color=Color.yellow;
			
			float timer=0f;
			
			while (scoreAdd.color.a>0)
			{
				// Color.Lerp clamps its fraction, so the text fades over three seconds: at timer
				// 1.5 the alpha is 0.5, and from timer 3 it is zero, which ends the loop.
				scoreAdd.color=Color.Lerp(Color.yellow,Color.clear,timer/3);

				timer+=Time.deltaTime;

				// Waits about one frame's length between fade steps.
				yield return new WaitForSeconds(Time.deltaTime);
			}
		}
		
		/// <summary>
		/// Reuses the inherited title mesh for the position text.
		/// </summary>
		public void OnChangePosition(string pos){
			title.text=pos;
		}
	}
}
