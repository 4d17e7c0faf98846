/*
 * Scales the object uniformly by the screen aspect divided by 16:9, leaving it alone when they
 * match; e.g. a 4:3 screen gives 1.333/1.778 = 0.75 on every axis.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class MapScale : MonoBehaviour
{
    public virtual void Start()
    {
        float num = UnityBuiltins.parseFloat(Screen.width) / UnityBuiltins.parseFloat(Screen.height);
        const float ORIGINAL_ASPECT = 1.7777778f;
        if (!Mathf.Approximately(num, ORIGINAL_ASPECT))
        {
            float num2 = num / ORIGINAL_ASPECT;
            this.transform.localScale = new Vector3(num2, num2, num2);
        }
    }

    public virtual void Main()
    {
    }
}
