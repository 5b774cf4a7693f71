/*
 * Pushes Color and Size into the MeshRenderer through a MaterialPropertyBlock on enable, on
 * inspector edits and from the context menu, so each instance can differ without altering the
 * shared material.
 */
namespace Starborne.Client.Assets.Graphics.SFX.GlowSprite
{
    using UnityEngine;

    public class GlowSprite : MonoBehaviour
    {
        public Color Color;

        public float Size;

        protected void OnEnable()
        {
            this.Set();
        }

        protected void OnValidate()
        {
            this.Set();
        }

        [ContextMenu("Set Values")]
        private void Set()
        {
            MaterialPropertyBlock block = new MaterialPropertyBlock();
            block.SetColor("_Color", this.Color);
            block.SetFloat("_Size", this.Size);
            this.GetComponent<MeshRenderer>().SetPropertyBlock(block);
        }
    }
}
