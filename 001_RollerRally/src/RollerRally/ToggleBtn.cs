/*
 * A button that swaps its material's main texture between two serialized textures: normalTex when
 * ChangeTexture gets true, toggleTex otherwise.
 */
using UnityEngine;

namespace RollerRally
{
    public class ToggleBtn : Btn
    {
        [SerializeField]
        private Texture normalTex;
        [SerializeField]
        private Texture toggleTex;

        public void ChangeTexture(bool isNormal) {
            if (isNormal) {
                renderer.material.mainTexture = normalTex;
            }
            else {
                renderer.material.mainTexture = toggleTex;
            }
        }
    }
}
