/*
 * Base dialog that slides between the position it had in Awake and a hidden anchor. Its tweens
 * ignore time scale, so it still moves when Time.timeScale is zero. Subclasses share showPos and
 * moveTime and react through the OnShow and OnHide hooks. Init wires the confirm and cancel
 * buttons and sets the title and info texts.
 */
using UnityEngine;

namespace RollerRally
{
	public class Dlg : MonoBehaviour
	{
		public Transform hidePos;
		protected Vector3 showPos;
		
		public TextMesh title;
		public TextMesh info;
		
		public Btn confirmBtn;
		public Btn cancelBtn;
		
		protected float moveTime=.5f;
		
	
		void Awake () { 
			// Show tweens the dialog back to this position.
			showPos=transform.position;
		}
		
		public void Init(System.Action onConfirm, System.Action onCancel, string titleText, string infoText)
		{			
			if (confirmBtn) confirmBtn.Init(onConfirm);
			
			if (cancelBtn) cancelBtn.Init(onCancel);

			if (title)
			{
				if (Config.defaultFont!=null)
				{
					title.font=Config.defaultFont;
				}
				
				title.text=titleText;
			}
	
			if (info)
			{
				if (Config.defaultFont!=null)
				{
					info.font=Config.defaultFont;
				}
				
				info.text=infoText;
			}
		}
	
		public void Show()
		{
			ITween.iTween.MoveTo(gameObject, ITween.iTween.Hash("position", showPos, "time", moveTime, "ignoretimescale", true));
			if (confirmBtn) confirmBtn.enabled=true;
			if (cancelBtn) cancelBtn.enabled=true;
			
			OnShow();
		}
		
		public void Hide()
		{
			// Adding Vector3.forward puts the hidden position one unit further along z than the
			// anchor.
			ITween.iTween.MoveTo(gameObject, ITween.iTween.Hash("position", hidePos.position+Vector3.forward, "time", moveTime, "ignoretimescale", true));
			if (confirmBtn) confirmBtn.enabled=false;
			if (cancelBtn) cancelBtn.enabled=false;
			
			OnHide();
		}
		
		public void Hide(float time)
		{
 			// A zero or negative time, as in Hide(0), snaps the dialog into place with no tween.
 			if (time<=0) transform.position=hidePos.position+Vector3.forward;
			else ITween.iTween.MoveTo(gameObject, ITween.iTween.Hash("position", hidePos.position+Vector3.forward, "time", time, "ignoretimescale", true));
			
			if (confirmBtn) confirmBtn.enabled=false;
			if (cancelBtn) cancelBtn.enabled=false;
			
			// Passes the time on, so subclasses can tell an instant hide from an animated one.
			OnHide(time);
		}
		
		public virtual void OnShow(){}
		public virtual void OnHide(){}
		public virtual void OnHide(float time){}

	}
}
