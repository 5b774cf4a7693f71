/*
 * Pushes scene-wide shader globals from inspector values. SetValues writes the display radius,
 * fade settings, planet scaling and star settings by property name, then refreshes environment
 * lighting. It runs in OnEnable and again in Start, after Start has cached the static property
 * IDs. Update then writes the camera's look-at point every frame, optionally refreshes ambient
 * lighting, and re-runs SetValues only while Debug is on. Every SetValues call reads
 * LODManager.Instance, so that manager must exist by then.
 */
using UnityEngine;
using DravaRix;
using DravaRix.UnityExtensions;

namespace Assets.Code.Components.Helpers
{
    public class ShaderProperty : SingletonMonoBehaviour<ShaderProperty>
    {
        /// <summary>
        /// While true, Update re-pushes every value each frame so that inspector edits show live;
        /// OnEnable switches it back off.
        /// </summary>
        public bool Debug;
        [HideInNormalInspector]
        public float DisplayRadius;
        public bool UpdateAmbient = true;
        public float FadeDisplayRadiusFactor = .005f;
        public float FadeRadius = 200;

        [Separator("Structures")]
        public float StructuresScalingFactor = 1f;

        [Separator("Resources")]
        public float ResourcesScalingFactor = 1f;


        [Separator("Planets")]
        public float PlanetScalingFactor = 1f;
        public float PlanetScalingPower = 1f;
        public float PlanetScalingOffset = 0f;

        [Separator("Stars")]
        public float StarScalingFactor;
        public float StarScalingPower;
        public float StarScalingOffset;
        public float StarLuminosityScale;
        public float StarLightingDecay;

        /// <summary>
        /// These IDs stay zero until Start runs; Update reads LookAtId, and Unity runs Start before
        /// the first Update.
        /// </summary>
        public static int MainTexId;
        public static int ColorId;
        public static int AlphaId;
        public static int SettingsId;
        public static int SizeId;

        public static int LookAtId;

        // Use this for initialization
        protected void Start()
        {
            MainTexId = Shader.PropertyToID("_MainTex");
            ColorId = Shader.PropertyToID("_Color");
            AlphaId = Shader.PropertyToID("_Alpha");
            SettingsId = Shader.PropertyToID("_Settings");
            SizeId = Shader.PropertyToID("_Size");
            LookAtId = Shader.PropertyToID("_LookAt");
            SetValues();
        }

        protected void OnEnable()
        {
            SetValues();
            Debug = false;
        }

        protected void Update()
        {
            // With no RtsCamera the look-at point falls back to the origin, so shaders always
            // receive a defined value.
            Vector3 lookAt = RtsCamera.Instance == null ? Vector3.zero : RtsCamera.Instance.LookAt;
            Shader.SetGlobalVector(LookAtId, lookAt);
            if (UpdateAmbient)
            {
                DynamicGI.UpdateEnvironment();
            }
            if (Debug)
            {
                SetValues();
            }
        }

        public float GetDisplayRadius()
        {
            // Returns maxRadius·√3/2, the half-chord at half the radius; for MaxRadius 100 the
            // half is 50, and √(10000 − 2500) ≈ 86.6.
            var maxRadius = LODManager.Instance.MaxRadius;
            var maxRadius2 = maxRadius / 2;
            return Mathf.Sqrt(maxRadius * maxRadius - maxRadius2 * maxRadius2);
        }

        [ContextMenu("Set Values")]
        void SetValues()
        {
            DisplayRadius = GetDisplayRadius();

            Shader.SetGlobalFloat("_DisplayRadius", DisplayRadius);
            Shader.SetGlobalFloat("_FadeDisplayRadiusFactor", FadeDisplayRadiusFactor);
            Shader.SetGlobalFloat("_FadeRadius", FadeRadius);

            // Packs three settings into one vector: x is the factor, y the power, z the offset,
            // and the three-argument constructor leaves w at 0.
            Shader.SetGlobalVector("_PlanetScaling", new Vector4(PlanetScalingFactor, PlanetScalingPower, PlanetScalingOffset));

            Shader.SetGlobalFloat("_StarScalingFactor", StarScalingFactor);
            Shader.SetGlobalFloat("_StarScalingPower", StarScalingPower);
            Shader.SetGlobalFloat("_StarScalingOffset", StarScalingOffset);
            Shader.SetGlobalFloat("_StarLuminosityScale", StarLuminosityScale);
            Shader.SetGlobalFloat("_StarLightingDecay", StarLightingDecay);



            // Refreshes environment lighting so the new globals take effect at once, even when
            // UpdateAmbient is off.
            DynamicGI.UpdateEnvironment();
        }
    }
}
