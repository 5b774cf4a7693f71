/*
 * Draws a connector line between two planner anchors and colours it by whether a building
 * requirement is met on a station. Setup must come before UpdateLine, which reads the requirement
 * and both anchors. UpdateLine checks the station, then rebuilds the line's points as either a
 * straight segment or a sampled curve.
 */
using DG.Tweening;
using Prosper.Entities.Stations;
using Starborne.Commons.Attributes.Cards;
using Starborne.GameRules.Structures;
using Starborne.Shared.Commons.Attributes.Cards.Slots;
using UnityEngine;
using UnityEngine.UI.Extensions;

namespace Assets.UI_Resources.UI_Scripts
{
    public class PlannerRequirementLine : MonoBehaviour
    {
        #region Fields

        public bool Debug;
        public Color EnabledColor;
        public Color DisabledColor;
        public Sprite EnabledSprite;
        public Sprite DisabledSprite;

        private UILineRenderer _line;
        private BuildingRequirement _requirement;
        private Transform _from;
        private Transform _to;

        #endregion

        #region Properties

        public BuildingRequirement Requirement
        {
            get { return _requirement; }
        }

        #endregion

        #region Methods

        #region Unity Methodes

        protected void Awake()
        {
            _line = GetComponent<UILineRenderer>();
        }

        #endregion

        public void Setup(BuildingRequirement requirement, Transform fromPos, Transform toPos)
        {
            _requirement = requirement;
            _from = fromPos;
            _to = toPos;
        }

        public void UpdateLine(Station station, bool smooth = false, float precison = .1f)
        {
            bool state = false;

            // Building requirements pass when the station's building with the required id is at or
            // above the required level. Otherwise the id is read as a card slot index and passes
            // when that slot holds a card.
            if (_requirement.RequirementType == BuildingRequirement.NodeRequirementType.Building)
            {
                state = station.BuildingHandler.GetBuilding(_requirement.Id).Level >= _requirement.Level;
            }
            else
            {
                state = station.Cards.GetCardInSlot((CardSlotIndex)_requirement.Id) != null;
            }

            UpdateLine(state, smooth, precison);
        }

        private void UpdateLine(bool state, bool smooth = false, float precison = .1f)
        {
            _line.color = state ? EnabledColor : DisabledColor;
            _line.sprite = state ? EnabledSprite : DisabledSprite;
            _line.UvLayout = state ? UILineRenderer.UvLayouts.Flipped : UILineRenderer.UvLayouts.Tiled;
            var diff = UI_Camera.ToScreen(_to.position) - UI_Camera.ToScreen(_from.position);
            // The difference is in screen pixels; dividing by the canvas scale factor turns it
            // into canvas units for the line's local points.
            var localPos = ((Vector3)diff) * 1f / UI_Manager.Instance.CanvasScaler.scaleFactor;

            // Vector3.forward converts to the Vector2 (0, 0), so the curve starts at the
            // renderer's local origin.
            var forward = Vector3.forward;
            if (smooth)
            {
                // The point count grows with on-screen length. For example, a 200-pixel gap with
                // the default precision of 0.1 gives 1 + 20 = 21 points, sampled at t = i/20.
                var segments = 1 + Mathf.CeilToInt(diff.magnitude * precison);
                Vector2[] drawPoints = new Vector2[segments];
                for (int i = 0; i < segments; i++)
                {
                    drawPoints[i] = Smooth(forward, localPos, i / (segments - 1f));
                }

                _line.Points = drawPoints;
            }
            else
            {
                // Writes into the existing Points array, so it expects at least two entries to be
                // there already.
                _line.Points[0] = new Vector2(0f, 0f);
                _line.Points[1] = new Vector2(localPos.x, localPos.y);
            }
        }

        public void SetActive(bool state)
        {
            _line.enabled = state;
        }

        /// <summary>
        /// With isVertical true, x eases through SmoothStep while y moves linearly, which bends the
        /// line into an S shape from side to side.
        /// </summary>
        static Vector2 Smooth(Vector2 start, Vector2 end, float positionOnCurve, bool isVertical = true)
        {
            var x = Mathf.Lerp(start.x, end.x, isVertical ? SmoothStep(positionOnCurve) : positionOnCurve);
            var y = Mathf.Lerp(start.y, end.y, isVertical ? positionOnCurve : SmoothStep(positionOnCurve));

            return new Vector2(x, y);
        }

        /// <summary>
        /// Quintic ease 6x^5 − 15x^4 + 10x^3: 0 maps to 0, 0.5 to 0.5 and 1 to 1, while 0.25 maps
        /// to about 0.104.
        /// </summary>
        static float SmoothStep(float x)
        {
            // Squeeze into 0-1 range
            x = Mathf.Clamp01(x);

            // Reassign a new value via a polynomial
            return x * x * x * (x * (6.0f * x - 15) + 10);
        }

        #endregion
    }
}
