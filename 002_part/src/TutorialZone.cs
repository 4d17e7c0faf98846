/*
 * Sends its tutorial index to the GameController-tagged object found at start when the player
 * enters, disabling its own collider first so it fires once.
 */
using System;
using UnityEngine;

[Serializable]
public class TutorialZone : MonoBehaviour
{
    public RollerRally.TutorialType index = RollerRally.TutorialType.None;
    private GameObject gc;

    public virtual void OnTriggerEnter(Collider hitCollider)
    {
        if (hitCollider.CompareTag("Player"))
        {
            base.collider.enabled = false;
            this.gc.SendMessage("GoToInsructions", this.index);
        }
    }

    public virtual void Start()
    {
        this.gc = GameObject.FindGameObjectWithTag("GameController");
    }

    public virtual void Main()
    {
    }
}
