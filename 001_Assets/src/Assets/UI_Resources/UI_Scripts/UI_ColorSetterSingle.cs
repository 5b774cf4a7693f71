/*
 * Paints one sprite, image or text component with a colour from the scheme returned by
 * GetApplicableColorScheme. Awake stores the first of SpriteRenderer, Image, TextMeshPro or
 * TextMeshProUGUI found on the object in Target and Type. Setting ColorSetting stores the choice
 * and repaints once a target exists, and OnStateChanged repaints with the same choice. SetColor
 * gets the colour from GetColor and an optional alpha from GetAlpha. The manual subclass overrides
 * both, so its setting and alpha come from inspector fields.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts
{
    public partial class UI_ColorSetterSingle : MonoBehaviour
    {
        public enum ColorSettings
        {
            Primary,
            Secondary,
            Ternary,
            Positive,
            Negative,
            Domain,
            Military,
            Industrial,
            BorderPrimary,
            BorderSecondary,
            NeutralBlur,
            ColoredBlur,
            Tinted,
            // Another name for NeutralBlur, the border of a card without a duration.
            Neutral = NeutralBlur,
            // Card icons: a timed card like a running progress, a core card like the card border
            // without a duration.
            CardTimed = Positive,
            /// <summary>
            /// Aliases share the value of the member they name, so CardCore goes through Neutral to
            /// NeutralBlur and GetColorFromSetting returns colorScheme.NeutralBlur for it.
            /// </summary>
            CardCore = Neutral,
            // A station icon core: the own empire, or a warning.
            Empire = Primary,
            Warning = Negative,
            // Message status: unread text stands out, read text is plain content.
            UI_Text_Readable = Primary,
            UI_Content = Secondary,
            // Control states: a disabled control is dimmed.
            DEFAULT = Primary,
            DISABLED = Ternary,
            // Claim buttons mirror their label: generic when nothing can be claimed (negative),
            // behaviour style otherwise (positive).
            Generic = Negative,
            BehaviorStyle = Positive,
        }

        public enum TargetType
        {
            SpriteRenderer,
            Image,
            TextMeshPro,
            TextMeshProUGUI,
        }

        /// <summary>
        /// When true, SetColor logs the alpha and the final colour on each repaint.
        /// </summary>
        [HideInNormalInspector] public bool DebugLog;

        /// <summary>
        /// Written only by the ColorSetting setter; until then it holds Primary, the enum's zero
        /// value.
        /// </summary>
        private ColorSettings _colorSetting;

        /// <summary>
        /// Filled by Awake together with Target, and must describe Target's real type because
        /// SetColor casts Target by it.
        /// </summary>
        [HideInNormalInspector] public TargetType Type;

        [HideInNormalInspector] public Component Target;

        /// <summary>
        /// A negative result means keep the alpha of the scheme colour; SetColor overrides alpha
        /// only for values of zero or more.
        /// </summary>
        protected virtual float GetAlpha()
        {
            return -1f;
        }

        /// <summary>
        /// Setter only: before Awake has found a target the value is stored but not painted until
        /// the next repaint.
        /// </summary>
        public virtual ColorSettings ColorSetting
        {
            set
            {
                _colorSetting = value;
                if (Target)
                {
                    SetColor();
                }
            }
        }

        /// <summary>
        /// Checks are ordered, so an object with both a SpriteRenderer and an Image binds to the
        /// SpriteRenderer; if none is present Target stays null and SetColor throws.
        /// </summary>
        protected void Awake()
        {
            var spriteRenderer = GetComponent<SpriteRenderer>();
            if (spriteRenderer != null)
            {
                Target = spriteRenderer;
                Type = TargetType.SpriteRenderer;
                return;
            }

            var image = GetComponent<Image>();
            if (image != null)
            {
                Target = image;
                Type = TargetType.Image;
                return;
            }

            var textMeshPro = GetComponent<TextMeshPro>();
            if (textMeshPro != null)
            {
                Target = textMeshPro;
                Type = TargetType.TextMeshPro;
                return;
            }

            var textMeshProUGUI = GetComponent<TextMeshProUGUI>();
            if (textMeshProUGUI != null)
            {
                Target = textMeshProUGUI;
                Type = TargetType.TextMeshProUGUI;
                return;
            }
        }

        /// <summary>
        /// Layer and mode are not read; the repaint picks up whatever scheme
        /// GetApplicableColorScheme now returns.
        /// </summary>
        public virtual void OnStateChanged(Code.Components.Interface.DisplayLayerType layer,
            Code.Components.Interface.DisplayModeType mode)
        {
            SetColor();
        }

        /// <summary>
        /// Only the thirteen base members have cases; any other value, such as a cast integer,
        /// reaches default and throws.
        /// </summary>
        protected Color GetColorFromSetting(ColorSettings settings)
        {
            var colorScheme = GetApplicableColorScheme();

            switch (settings)
            {
                case ColorSettings.Primary:
                    return colorScheme.Primary.Color;
                case ColorSettings.Secondary:
                    return colorScheme.Secondary.Color;
                case ColorSettings.Ternary:
                    return colorScheme.Ternary.Color;
                case ColorSettings.Positive:
                    return colorScheme.Positive.Color;
                case ColorSettings.Negative:
                    return colorScheme.Negative.Color;
                case ColorSettings.Domain:
                    return colorScheme.Domain.Color;
                case ColorSettings.Military:
                    return colorScheme.Military.Color;
                case ColorSettings.Industrial:
                    return colorScheme.Industrial.Color;
                case ColorSettings.BorderPrimary:
                    return colorScheme.BorderPrimary.Color;
                case ColorSettings.BorderSecondary:
                    return colorScheme.BorderSecondary.Color;
                case ColorSettings.NeutralBlur:
                    return colorScheme.NeutralBlur.Color;
                case ColorSettings.ColoredBlur:
                    return colorScheme.ColoredBlur.Color;
                case ColorSettings.Tinted:
                    return colorScheme.Tinted.Color;
                default:
                    throw new ArgumentOutOfRangeException("settings", settings, null);
            }
        }

        /// <summary>
        /// Throws rather than skipping when Awake found no supported component.
        /// </summary>
        protected void SetColor()
        {
            if (!Target)
                throw new NullReferenceException(
                    "UI_ColorSetterSingle should have a component to apply to");


            var color = GetColor();
            var alpha = GetAlpha();

            // Example: GetAlpha returns 0.5, so a scheme colour with alpha 1 is painted at alpha
            // 0.5; the base class returns -1 and leaves alpha alone.
            if (alpha >= 0f)
            {
                color.a = alpha;
            }

            if (DebugLog)
            {
                Debug.Log("alpha " + alpha);
            }

            if (DebugLog)
            {
                Debug.Log("Color " + color);
            }

            // Each case casts Target to the type recorded in Type, so a Type set by hand that does
            // not match Target fails the cast.
            switch (Type)
            {
                case TargetType.SpriteRenderer:
                    ((SpriteRenderer) Target).color = color;
                    break;
                case TargetType.Image:
                    ((Image) Target).color = color;
                    break;
                case TargetType.TextMeshPro:
                    ((TextMeshPro) Target).color = color;
                    break;
                case TargetType.TextMeshProUGUI:
                    ((TextMeshProUGUI) Target).color = color;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        protected virtual Color GetColor()
        {
            return GetColorFromSetting(_colorSetting);
        }
    }

    /// <summary>
    /// Takes its setting from the serialized ManualColorSetting field and its alpha from the Alpha
    /// field instead of the private setting.
    /// </summary>
    public class UI_ColorSetterSingleManual : UI_ColorSetterSingle
    {
        public ColorSettings ManualColorSetting;
        /// <summary>
        /// The default -1 keeps the scheme's alpha, and any value of 0 or more replaces it.
        /// </summary>
        public float Alpha = -1f;

        protected override float GetAlpha()
        {
            return Alpha;
        }

        /// <summary>
        /// Writes ManualColorSetting, not the base field, because the overridden GetColor reads
        /// only ManualColorSetting.
        /// </summary>
        public override ColorSettings ColorSetting
        {
            set
            {
                ManualColorSetting = value;
                if (Target)
                {
                    SetColor();
                }
            }
        }

        protected override Color GetColor()
        {
            return GetColorFromSetting(ManualColorSetting);
        }
    }
}
