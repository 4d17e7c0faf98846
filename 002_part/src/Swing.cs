/*
 * Keeps a swing kinematic until something enters its trigger, then hands it to physics and
 * attaches the player. OnTriggerEnter frees the body, can seed its velocity, parents the player
 * and makes the player kinematic. It then starts SmoothSnapPlayer, which eases the player into
 * place each frame while it stays parented.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class Swing : MonoBehaviour
{
    public bool AISwing;
    public bool inheritSpeed;
    public int inheritSpeedPercentage = 100;

    public virtual void OnTriggerEnter(Collider other)
    {
        // With AISwing set, any entering collider frees the swing, and no player is attached.
        if (this.AISwing)
        {
            this.rigidbody.isKinematic = false;
            this.rigidbody.WakeUp();
        }
        else if (other.CompareTag("Player"))
        {
            if (other.transform.parent != transform)
            {
                this.rigidbody.isKinematic = false;
                this.rigidbody.WakeUp();
                if (this.inheritSpeed)
                {
                    if (other.transform.parent != null)
                    {
                        // The previous parent's velocity is scaled by inheritSpeedPercentage as a
                        // percent; e.g. 50 gives half of it.
                        this.rigidbody.velocity = ((other.transform.parent.rigidbody.velocity / 100f) * this.inheritSpeedPercentage);
                    }
                    else
                    {
                        this.rigidbody.velocity = other.rigidbody.velocity;
                    }
                }
                other.transform.parent = transform;
                other.rigidbody.isKinematic = true;
                other.SendMessage("Swing");
                StartCoroutine(this.SmoothSnapPlayer(other.transform));
            }
        }
    }

    public new virtual IEnumerator SmoothSnapPlayer(Transform player)
    {
        while (player.parent == transform)
        {
            // Eases toward two units below the pivot in local space; the loop ends only once the
            // player is parented elsewhere.
            player.localPosition = Vector3.Lerp(player.localPosition, -Vector3.up*2f, Time.deltaTime*20f);
            player.transform.up = Vector3.Lerp(player.transform.up, transform.up, Time.deltaTime*6f);
            yield return null;
        }
    }

    public virtual void Main()
    {
    }
    #region Initialization

    public virtual void Start()
    {
        rigidbody.isKinematic = true;
        // Outside the editor, speed inheritance is forced on whatever the inspector says.
        if (!Application.isEditor)
        {
            inheritSpeed = true;
        }
        rigidbody.maxAngularVelocity = 1f;
    }

    #endregion
}
