/*
 * Drives a custom avatar shader. In full mode, Start gives the Image its own copy of the material,
 * and Setup(config) writes the config's textures, colors and floats into it. That includes a
 * 64-pixel ramp texture built from the gradient and intensity curve, plus shader keywords for
 * flow, masks and rotation. SimpleMode skips the material work. Setup(string) swaps the Image's
 * sprite for a named avatar loaded through UIImageHandler in either mode. The optional
 * ChooseAvatarText object is shown at Start and hidden once a named avatar is set.
 * AvatarImageConfig is the ScriptableObject asset holding those settings.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels.PlayerSummary
{
    /// <summary>
    /// Sets up the material of attached image object to use custom avatar texture configuration
    /// </summary>
    public class AvatarImage : MonoBehaviour
    {
        /// <summary>
        /// When true, Start leaves both the material and Config untouched.
        /// </summary>
        public bool SimpleMode;

        public bool IsFrontAvatar;

        #region Attributes

        [ShowIf("IsFrontAvatar")]
        public GameObject ChooseAvatarText;

        [Space] [ScriptableObjectSelector(typeof(AvatarImageConfig))] [HideIf("SimpleMode")]
        public AvatarImageConfig Config;

        private Texture2D _rampTexture;
        private Material _mat;
        /// <summary>
        /// Lazily returns the Image's assigned material, which is a private copy only if Start has
        /// already run in full mode.
        /// </summary>
        public Material Mat {
            get
            {
                if (_mat != null)
                    return _mat;

                return _mat = GetComponent<Image>().material;
            }

            private set
            {
                _mat = value;
            }
        }
        #endregion

        protected void Start()
        {
            SetupText(true);
            if (SimpleMode)
                return;

            var img = GetComponent<Image>();

            // Make material instance to allow ssetting textures
            Mat = Instantiate((img).material);
            (img).material = Mat;

            Setup(Config);
        }

        [ContextMenu("Setup")]
        public void Setup()
        {
            Setup(Config);
        }

        public void Setup(AvatarImageConfig config)
        {
            // Config is stored so that the parameterless Setup, also reachable from the context
            // menu, can reapply it.
            Config = config;

            // Re-apply config
            Mat.SetTexture("_RGBATex", config.FaceTexture);
            Mat.SetTexture("_MaskTex", config.MaskTexture);
            Mat.SetTexture("_BgTex", config.BackgroundTexture);
            Mat.SetColor("_Color", config.Tint);
            Mat.SetColor("_RimColor0", config.Rim);
            Mat.SetColor("_RimColor1", config.RimGreenChannel);
            Mat.SetColor("_RimColor2", config.RimBlueChannel);
            Mat.SetColor("_RimColor3", config.RimAlphaChannel);
            Mat.SetFloat("_IllumSpeed", config.RampAnimSpeed);
            Mat.SetFloat("_FlowSpeed", config.FlowSpeed);

            // Destroy temporary ramp texture
            if (Application.isPlaying)
                Destroy(_rampTexture);
            else
                DestroyImmediate(_rampTexture);

            // Construct new ramp texture
            _rampTexture = new Texture2D(64, 2, TextureFormat.ARGB32, false);
            // Samples run from x = 0 to 63/64, so the gradient's far end at 1 is never sampled.
            // For example, i = 32 samples x = 0.5. Both rows get the same color, and the intensity
            // curve supplies its alpha.
            var count = 64;
            for (int i = 0; i < count; i++)
            {
                var x = (float)i / count;
                var col = config.Ramp.Evaluate(x);
                var intensity = config.Intensity.Evaluate(x);
                col.a = intensity;
                _rampTexture.SetPixel(i, 0, col);
                _rampTexture.SetPixel(i, 1, col);
            }
            // Apply uploads the SetPixel changes to the GPU; without it the shader would not see
            // them.
            _rampTexture.Apply();

            // Apply custom ramp
            Mat.SetTexture("_Ramp", _rampTexture);

            // Each keyword is explicitly disabled in the other branch because the same material
            // copy is reused across Setup calls, so a flag turned off later would otherwise stay
            // on.
            if (config.UseFlow)
            {
                Mat.EnableKeyword("USE_FLOW");
                Mat.SetTexture("_FlowTex", config.FlowTexture);
            }
            else Mat.DisableKeyword("USE_FLOW");

            if (config.UseAdvancedMasks)
            {
                Mat.EnableKeyword("USE_MASKS");
                Mat.SetVector("_MasksRampWeights", new Vector4(config.RampWeightChannelRed, config.RampWeightChannelGreen, config.RampWeightChannelBlue, config.RampWeightChannelAlpha));
                Mat.SetVector("_MasksIntensityWeights", new Vector4(config.IntensityWeightChannelRed, config.IntensityWeightChannelGreen, config.IntensityWeightChannelBlue, config.IntensityWeightChannelAlpha));
                Mat.SetVector("_BgAlphaIntWeights", new Vector4(config.BackgroundAlphaFromChannelRed, config.BackgroundAlphaFromChannelGreen, config.BackgroundAlphaFromChannelBlue, config.BackgroundAlphaFromChannelAlpha));
                Mat.SetFloat("_BgAlphaWeight", config.BackgroundAlphaRampWeight);
            }
            else Mat.DisableKeyword("USE_MASKS");

            if (config.UseRotatingTexture)
            {
                // Setup rotating texture
                Mat.EnableKeyword("ROTATE");
                Mat.SetTexture("_RotateTex", config.RotatingTexture);
                Mat.SetColor("_RotationColor", config.RotatingSpriteColor);
                Mat.SetVector("_RotationCenter", config.RotationCenter);
                Mat.SetFloat("_RotationScale", config.RotationScale);
                Mat.SetFloat("_RotationSpeed", config.RotationSpeed);
            }
            else Mat.DisableKeyword("ROTATE");
        }

        /// <summary>
        /// Works in either mode: the generic avatar sprite shows until the callback for the named
        /// avatar replaces it.
        /// </summary>
        public void Setup(string avatarName)
        {
            var img = GetComponent<Image>();
                
            SetupText(false);
            img.sprite = UIImageHandler.Instance.GenericAvatarSprite;
            UIImageHandler.Instance.GetAvatarSprite(avatarName, sprite =>
            {
                img.sprite = sprite;
            });
        }

        private void SetupText(bool active)
        {
            // ChooseAvatarText is optional and is skipped when unassigned.
            if (ChooseAvatarText)
                ChooseAvatarText.SetActive(active);
        }
    }


    #region Dependencies

    #region Textures
    /// <summary>
    /// Asset type read by AvatarImage.Setup(config).
    /// </summary>
    [CreateAssetMenu(fileName = "Avatar Image Config", menuName = "Avatar", order = 0)]
    public class AvatarImageConfig : ScriptableObject
    {
        [TexturePreview]
        public Texture FaceTexture;
        [TexturePreview]
        public Texture MaskTexture;

        [TexturePreview]
        public Texture BackgroundTexture;

        [Space(10)]
        public Color Tint;
        public Color Rim;

        [Space(10)]
        public bool UseAdvancedMasks;
        [DisplayBasedOnBool("UseAdvancedMasks")]
        public Color RimGreenChannel;
        [DisplayBasedOnBool("UseAdvancedMasks")]
        public Color RimBlueChannel;
        [DisplayBasedOnBool("UseAdvancedMasks")]
        public Color RimAlphaChannel;
        /// <summary>
        /// Ramp and Intensity feed the ramp texture on every Setup call, whether or not
        /// UseAdvancedMasks is on.
        /// </summary>
        [DisplayBasedOnBool("UseAdvancedMasks")]
        public Gradient Ramp;
        [DisplayBasedOnBool("UseAdvancedMasks")]
        public AnimationCurve Intensity = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
        [DisplayBasedOnBool("UseAdvancedMasks")]
        public float RampAnimSpeed = 1;
        [DisplayBasedOnBool("UseAdvancedMasks")]
        public float RampWeightChannelRed;
        [DisplayBasedOnBool("UseAdvancedMasks")]
        public float RampWeightChannelGreen;
        [DisplayBasedOnBool("UseAdvancedMasks")]
        public float RampWeightChannelBlue;
        [DisplayBasedOnBool("UseAdvancedMasks")]
        public float RampWeightChannelAlpha;
        [DisplayBasedOnBool("UseAdvancedMasks")]
        public float IntensityWeightChannelRed;
        [DisplayBasedOnBool("UseAdvancedMasks")]
        public float IntensityWeightChannelGreen;
        [DisplayBasedOnBool("UseAdvancedMasks")]
        public float IntensityWeightChannelBlue;
        [DisplayBasedOnBool("UseAdvancedMasks")]
        public float IntensityWeightChannelAlpha;
        [DisplayBasedOnBool("UseAdvancedMasks")]
        public float BackgroundAlphaRampWeight;
        [DisplayBasedOnBool("UseAdvancedMasks")]
        public float BackgroundAlphaFromChannelRed;
        [DisplayBasedOnBool("UseAdvancedMasks")]
        public float BackgroundAlphaFromChannelGreen;
        [DisplayBasedOnBool("UseAdvancedMasks")]
        public float BackgroundAlphaFromChannelBlue;
        [DisplayBasedOnBool("UseAdvancedMasks")]
        public float BackgroundAlphaFromChannelAlpha;

        [Space(10)]
        public bool UseFlow;
        [DisplayBasedOnBool("UseFlow")]
        public Texture FlowTexture;
        [DisplayBasedOnBool("UseFlow")]
        public float FlowSpeed = 1;

        [Space(10)]
        public bool UseRotatingTexture;
        [DisplayBasedOnBool("UseRotatingTexture")]
        public Texture RotatingTexture;
        [DisplayBasedOnBool("UseRotatingTexture")]
        public Vector2 RotationCenter;
        [DisplayBasedOnBool("UseRotatingTexture")]
        public float RotationScale;
        [DisplayBasedOnBool("UseRotatingTexture")]
        public float RotationSpeed = 0.1f;
        [DisplayBasedOnBool("UseRotatingTexture")]
        public Color RotatingSpriteColor = Color.white;

        protected void OnValidate()
        {
        }
    }

    #endregion

    #endregion
}
