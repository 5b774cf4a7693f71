/*
 * Serializable inspector data. LayerConfig describes one display layer, and ModeConfig pairs a
 * mode with an enabled flag.
 */
using System;
using UnityEngine;

namespace Assets.Code.Components.Interface
{
    [Serializable]
    public class ModeConfig
    {
        public DisplayModeType Mode;
        public bool Enabled;
    }

    [Serializable]
    public class LayerConfig
    {
        public bool UseLayer;
        public bool Accessible;
        public DisplayLayerType LayerType;
        /// <summary>
        /// Order matters: DisplayStateManager cycles through this list in order and falls back to
        /// index 0.
        /// </summary>
        public DisplayModeType[] LayerModes;

        /// <summary>
        ///     Layer's normalized zoom distance
        /// </summary>
        [Tooltip("Layer's normalized zoom distance")]
        public float ZoomStep;
    }
}
