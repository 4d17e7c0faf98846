/*
 * Moves a platform up and down relative to the height it had at Start. Update bobs it gently every
 * frame. Float is a coroutine that sets a wider, faster swing. FlyAway stops the bobbing and lifts
 * the platform with growing speed.
 */
using Boo.Lang.Runtime;
using UnityEngine;

[System.Serializable]
public class Plane : MonoBehaviour
{
    private float startY;

    public virtual void Start()
    {
        startY = this.transform.position.y;
    }

    public virtual void Update()
    {
        // Sin stays within [-1, 1], so the platform drifts at most 1/3 unit from startY; at
        // Time.time = π/2 it sits at startY + 0.333.
        var y = startY + Mathf.Sin(Time.time)/ 3;
        Vector3 position = this.transform.position;
        position.y = y;
        this.transform.position = position;
    }

    public virtual System.Collections.IEnumerator Float()
    {
        float speed = 0;
        float amplitude = 0;
        while (true)
        {
            speed = 2;
            amplitude = 2.5f;
            // This swings ±2.5 around startY, with a period of 2π/2 ≈ 3.14 seconds.
            var y = startY + amplitude * Mathf.Sin(speed * Time.time);
            Vector3 position = this.transform.position;
            position.y = y;
            this.transform.position = position;
            yield return null;
        }
    }

    public virtual System.Collections.IEnumerator FlyAway()
    {
        float speed = 0;
        // Update would set the bobbing height again each frame, so it stops while the platform climbs.
        this.enabled = false;
        while (true)
        {
            // Speed grows by 100 per second up to a cap of 100. At 60 fps it gains about 1.67 per
            // frame and hits the cap after one second.
            speed = Mathf.Clamp(speed + Time.deltaTime * 100, 0, 100);
            this.transform.Translate(Vector3.up * speed * Time.deltaTime);
            yield return null;
        }
    }

    public virtual void Main()
    {
    }
}
