/*
 * Sets the x scale to the screen aspect ratio times the z scale at start; e.g. 1920×1080 with z
 * scale 10 gives x ≈ 17.78.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class CharacterSelectBG : MonoBehaviour
{
    public virtual void Start()
    {
        float num = (UnityBuiltins.parseFloat(Screen.width) / UnityBuiltins.parseFloat(Screen.height)) * UnityBuiltins.parseFloat(this.transform.localScale.z);
        Vector3 scale = this.transform.localScale;
        scale.x = num;
        this.transform.localScale = scale;
    }

    public virtual void Main()
    {
    }
}
