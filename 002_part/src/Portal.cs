/*
 * When the player enters the trigger, it moves them to targetPos, runs their MovementRecorder's
 * Finish coroutine and asks the GameController to reload props.
 */
using Boo.Lang.Runtime;
using UnityEngine;

[System.Serializable]
public class Portal : MonoBehaviour
{
    public Transform targetPos;
    private GameController gc;

    public virtual void Start()
    {
        // The scene needs an object tagged GameController that has this component.
        gc = (GameController) GameObject.FindGameObjectWithTag("GameController").GetComponent(typeof(GameController));
    }

    public virtual void OnTriggerEnter(Collider collider)
    {
        if (collider.CompareTag("Player"))
        {
            collider.transform.position = targetPos.position;
            // Finish runs on the portal's component, not on the recorder's.
            StartCoroutine_Auto(((MovementRecorder) (collider.GetComponent(typeof(MovementRecorder)))).Finish());
            gc.ReloadProps();
        }
    }

    public virtual void Main()
    {
    }
}
