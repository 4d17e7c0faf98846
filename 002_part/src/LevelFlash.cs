/*
 * Pulses an enabled renderer's material alpha between 0 and 0.5 on a sine wave with a period of
 * about 2.1 s; alpha starts at 0.25.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelFlash : MonoBehaviour
{
    public virtual void Update()
    {
        if (base.renderer.enabled)
        {
            float alpha = Mathf.Clamp((Mathf.Sin(Time.time * 3f) + 1f) * 0.25f, 0f, 0.5f);
            Color color = base.renderer.material.color;
            color.a = alpha;
            base.renderer.material.color = color;
        }
    }

    public virtual void Main()
    {
    }
}
