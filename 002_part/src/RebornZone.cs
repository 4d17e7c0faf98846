/*
 * When the player enters this zone, its transform is stored as the player's rebornPos, making it
 * their respawn point.
 */
using Boo.Lang.Runtime;
using UnityEngine;

[System.Serializable]
public class RebornZone : MonoBehaviour
{
    public virtual void OnTriggerEnter(Collider collider)
    {
        if (collider.CompareTag("Player"))
            (((PlayerController) (collider.GetComponent(typeof(PlayerController))))).rebornPos = this.transform;
    }

    public virtual void Main()
    {
    }
}
