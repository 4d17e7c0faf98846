/*
 * Opens a barrier only when the player falls in fast: their vertical velocity must be below -22.
 */
using Boo.Lang.Runtime;
using UnityEngine;

[System.Serializable]
public class SpeedGate : MonoBehaviour
{
    public GameObject target;

    public virtual void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
            if (!(other.rigidbody.velocity.y >= -22))
            {
                // Making target's collider a trigger lets the player pass through it.
                if (target && target.collider) target.collider.isTrigger = true;
                // Removing this collider stops the gate from firing again.
                Destroy(this.collider);
            }
    }

    public virtual void Main()
    {
    }
}
