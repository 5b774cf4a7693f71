/*
 * Draws a line between each body of a system template and each of its child bodies. Indicators are
 * kept in a two-level dictionary keyed by parent position and then by child position, so each
 * parent–child pair has at most one indicator. DisplayTemplate clears everything and rebuilds it
 * from the template, and Refresh redraws the last template shown.
 */
using Assets.Code.MapEditor.Templates;
using Prosper;
using Starborne.Commons.Board.Galaxy;
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Code.MapEditor
{
    public class TemplateHierarchyPresenter : MonoBehaviour
    {
        public GameObject RelationIndicatorPrefab;
        public Transform Content;
        private ASystemTemplate _currentTemplate;
        /// <summary>
        /// Maps a parent's position to its children's positions and the indicator object for each
        /// pair; Clear empties this map.
        /// </summary>
        private Dictionary<HexIndex, Dictionary<HexIndex, GameObject>> layout = new Dictionary<HexIndex, Dictionary<HexIndex, GameObject>>();

        public void DisplayTemplate(ASystemTemplate template)
        {
            Clear();
            _currentTemplate = template;
            foreach (var body in template.GetBodies())
            {
                foreach (var child in body.Bodies)
                {
                    AddRelation(body.Position, child.Position);
                }
            }
        }

        public void Refresh()
        {
            // Before any DisplayTemplate call the stored template is null, and the redraw throws
            // when it reads the bodies.
            DisplayTemplate(_currentTemplate);
        }

        public void Clear()
        {
            foreach (var dict in layout)
            {
                foreach (var relation in dict.Value)
                {
                    Destroy(relation.Value);
                }
            }
            layout.Clear();
        }

        private void RemoveBody(ABody body)
        {
            // The body must already have an entry as a parent, or the lookup throws
            // KeyNotFoundException.
            foreach (var relation in layout[body.Position])
            {
                Destroy(relation.Value);
            }
            // An orbiting body also loses the indicator that links it to its parent, and that
            // pair's entry is removed.
            var child = body as OrbitingBody;
            if (child != null)
            {
                Destroy(layout[child.Parent.Position][child.Position]);
                layout[child.Parent.Position].Remove(child.Position);
            }
        }

        private void AddRelation(HexIndex parentPosition, HexIndex childPosition)
        {
            if (layout.ContainsKey(parentPosition))
            {
                // An indicator already drawn for the same pair is destroyed before being replaced,
                // so repeating a pair never leaves two lines.
                if (layout[parentPosition].ContainsKey(childPosition))
                {
                    Destroy(layout[parentPosition][childPosition]);
                }
            }
            else
            {
                layout.Add(parentPosition, new Dictionary<HexIndex, GameObject>());
            }
            var relation = Instantiate(RelationIndicatorPrefab);
            relation.transform.position = _XHexIndex.ToVector3(parentPosition);
            // SetParent keeps the world position by default, so the parent position set above
            // holds under the content.
            relation.transform.SetParent(Content);
            var line = relation.GetComponent<LineRenderer>();
            // The line runs from the parent hex to the child hex in world space, both converted by
            // _XHexIndex.
            line.SetPosition(0, _XHexIndex.ToVector3(parentPosition));
            line.SetPosition(1, _XHexIndex.ToVector3(childPosition));
            layout[parentPosition][childPosition] = relation;
        }
    }
}
