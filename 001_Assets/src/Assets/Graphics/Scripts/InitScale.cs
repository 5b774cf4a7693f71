/*
 * Applies a uniform local scale once at Start, taken from the ShaderProperty singleton's factor
 * for the chosen category; later factor changes are not followed.
 */
using Assets.Code.Components.Helpers;
using UnityEngine;

namespace Assets.Graphics.Scripts
{
    public class InitScale : MonoBehaviour
    {
        public enum Categories
        {
            Structures,
            Resources
        }

        public Categories Category;

        protected void Start()
        {
            this.SetScale();
        }

        protected void Update()
        {
        }

        private void SetScale()
        {
            float scale;

            switch (this.Category)
            {
                case Categories.Structures:
                    scale = SingletonMonoBehaviour<ShaderProperty>.Instance.StructuresScalingFactor;
                    break;
                case Categories.Resources:
                    scale = SingletonMonoBehaviour<ShaderProperty>.Instance.ResourcesScalingFactor;
                    break;
                default:
                    // Reached only for an integer cast to Categories outside the two names.
                    throw new System.ArgumentOutOfRangeException();
            }

            // Example: a factor of 2 gives localScale (2, 2, 2).
            this.transform.localScale = Vector3.one * scale;
        }
    }
}
