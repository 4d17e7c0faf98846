/*
 * Result dialog that shows the final score and best label, pops a best mark, and picks a trophy
 * texture from a position. Once shown, it plays a sound and loops the fireworks. When the go-next
 * button is hidden, the share button takes its spot. Showing the go-next button again puts the
 * share button back at its saved position.
 */
using UnityEngine;
using System.Collections;

namespace RollerRally
{
	public class ResultDlg : Dlg
	{
		#region GameObjects
		
		[SerializeField] private Btn shareBtn;
		[SerializeField] private Btn goNextBtn;
		[SerializeField] private GameObject bestMark;
		
		[SerializeField] private TextMesh bestLabel;
		[SerializeField] private TextMesh finalScore;

		[SerializeField] private Renderer trophy;
		[SerializeField] private Texture[] trophyTexs;
		[SerializeField] private ParticleSystem[] fireworks;
		
		#endregion
		
		private Vector3 shareBtnPos;				// get shareBtn position in Start, reset shareBtn's position after goNextBtn is active
		private Vector3 originalbestMarkScale;		// get the scale in Start and use in iTween
		
		private void Start()
		{
			shareBtnPos=shareBtn.transform.localPosition;
			originalbestMarkScale=bestMark.transform.localScale;
		}
		
		public void InitResultDlg(System.Action onShare, System.Action onGoNext, string best)
		{
			shareBtn.Init(onShare);
			goNextBtn.Init(onGoNext);
			
			if (Config.defaultFont!=null)
			{
				bestLabel.font=Config.defaultFont;
				finalScore.font=Config.defaultFont;
			}
			
			bestLabel.text=best;
		}
				
		public void SetBestMark(bool isBest)
		{
			if (isBest)
			{
				bestMark.SetActive(true);
				
				bestMark.transform.localScale=Vector3.zero;
				
				ITween.iTween.ScaleTo(bestMark.gameObject, ITween.iTween.Hash("scale", originalbestMarkScale, "islocal", true, "easetype", ITween.iTween.EaseType.easeOutElastic, "time", 1f));
			}
			else bestMark.SetActive(false);
		}
		

		public void ChangeTrophy(int pos)
		{
			// Values up to 2 are used as indices into trophyTexs; for example, pos 1 picks the
			// second texture. Larger values hide the trophy.
			if (pos<=2)
			{
				trophy.material.mainTexture=trophyTexs[pos];
				trophy.gameObject.SetActive(true);
			}
			else trophy.gameObject.SetActive(false);
		}
		
		public void SetFinalScore(string scoreString)
		{
			finalScore.text=scoreString;
		}
		
		public void ToggleGoNextBtn(bool isOpen)
		{
			if (isOpen==true)	
			{
				goNextBtn.gameObject.SetActive(true);
				shareBtn.transform.localPosition=shareBtnPos;
			}
			else 
			{
				goNextBtn.gameObject.SetActive(false);
				// Copies goNextBtn's world position here, while the restore above uses the saved
				// local position.
				shareBtn.transform.position=goNextBtn.transform.position;
			}
		}
		
		public override void OnShow()
		{
			StartCoroutine(ShowFireworks());
		}
		
		IEnumerator ShowFireworks()
		{
			audio.Play();
			
			// Runs until the coroutine is stopped. Each firework is restarted 0.2 s after the
			// last, then a 3 s pause follows; with 4 fireworks, for example, one cycle takes 3.8
			// s.
			while (true)
			{
				for (int i=0; i<fireworks.Length; i++)
				{
					fireworks[i].Stop();
					fireworks[i].Play();
					yield return new WaitForSeconds(.2f);
				}
				
				yield return new WaitForSeconds(3);
			}
		}
	}
}
