/*
 * Marks a rectangular spot on the planner layout with an id and a kind. In the editor it draws
 * that rectangle and snaps its size to the kind.
 */
using System;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class PlannerNodeLocator : MonoBehaviour
    {
        public enum Type
        {
            Building,
            Outpost,
            Module
        }


        public string Id;
        public Type LocatorType;

        protected void OnDrawGizmos()
        {
            RectTransform rectTransform = GetComponent<RectTransform>();

            Gizmos.color = Color.blue;
            // Centre and size are taken from the local rect and moved into world space, so the
            // gizmo follows any scaling or offset of the transform.
            var pos = rectTransform.TransformPoint(rectTransform.rect.center);
            var dim = rectTransform.TransformVector(rectTransform.rect.size);
            Gizmos.DrawWireCube(pos, new Vector3(dim.x, dim.y, 0f));
            Gizmos.color = new Color(1f, 0f, 0f, 0.5f);
            Gizmos.DrawCube(pos, new Vector3(dim.x, dim.y, 0f));
        }

        protected void OnDrawGizmosSelected()
        {
            RectTransform rectTransform = GetComponent<RectTransform>();

            // Runs only while the object is selected in the editor. It forces 100×100 for
            // buildings and outposts and 35×50 for modules; an undefined enum value throws.
            switch (LocatorType)
            {
                case Type.Building:
                    rectTransform.sizeDelta = Vector2.one * 100;
                    break;
                case Type.Outpost:
                    rectTransform.sizeDelta = Vector2.one * 100;
                    break;
                case Type.Module:
                    rectTransform.sizeDelta = new Vector2(35, 50);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
