/*
 * Movable on-screen button that passes Unity mouse events on its collider to callbacks given
 * through Init. Awake records the starting spot as the shown position. Show and Hide tween between
 * that spot and hidePos, and the collider is enabled only when shown, so a hidden button takes no
 * clicks. The tweens ignore time scale, so they still run while the game is paused.
 */
using UnityEngine;
using System;
using ITween;

namespace RollerRally
{
    public class Btn : MonoBehaviour
    {
        /// <summary>
        /// Must be assigned before any Hide call, because both overloads read its position.
        /// </summary>
        public Transform hidePos;

        private System.Action onClick;
        private System.Action onHold;
        private System.Action onRelease;

        private Vector3 showPos;

        private float moveTime = .5f;

        void Awake()
        {
            showPos = transform.position;
        }

        /// <summary>
        /// Sets only the click callback. Hold and release keep whatever an earlier Init gave them,
        /// or stay null.
        /// </summary>
        public void Init(Action onBtnClick)
        {
            onClick = onBtnClick;
        }

        public void Init(Action onBtnClick, Action onBtnHold, Action onBtnRelease)
        {
            onClick = onBtnClick;
            onHold = onBtnHold;
            onRelease = onBtnRelease;
        }

        void OnMouseDown()
        {
            if (onClick != null)
                onClick();

            Debug.Log("OnMouseDown" + name);
        }

        /// <summary>
        /// Unity calls this every frame while the pointer is over the collider, so onHold repeats
        /// rather than firing once.
        /// </summary>
        void OnMouseOver()
        {
            if (onHold != null)
                onHold();
        }

        void OnMouseExit()
        {
            if (onRelease != null)
                onRelease();
        }

        /// <summary>
        /// Release also fires from OnMouseExit, so dragging off the button and then letting go can
        /// call onRelease twice.
        /// </summary>
        void OnMouseUp()
        {
            if (onRelease != null)
                onRelease();
        }

        public void Show()
        {
            iTween.MoveTo(gameObject, iTween.Hash(
                "position", showPos,
                "time", moveTime,
                "ignoretimescale", true));
            collider.enabled = true;
        }
        public void Hide()
        {
            iTween.MoveTo(gameObject, iTween.Hash(
                "position", hidePos.position + Vector3.forward,
                "time", moveTime,
                "ignoretimescale", true));
            collider.enabled = false;
        }

        public void Hide(float time)
        {
            // A zero or negative time snaps the button straight to the hidden spot instead of
            // tweening.
            if (time <= 0)
            {
                transform.position = hidePos.position + Vector3.forward;
            }
            else
            {
                iTween.MoveTo(gameObject, iTween.Hash(
                                    "position", hidePos.position + Vector3.forward,
                                    "time", time,
                                    "ignoretimescale", true));
            }
            collider.enabled = false;
        }


    }//end class
}//end namespace
