/*
 * Makes TextMeshPro link tags interactive: while the pointer is over the text, LateUpdate finds
 * the link under the mouse each frame, dims it and raises LinkHovered once per newly entered link.
 * Leaving a link restores its colours by rebuilding the text and hides the hover tooltip; a click
 * raises LinkClicked with the link ID. The static helpers write a formatted link string into a
 * text object and attach this component if it is absent. The events are static, so subscribers
 * hear from every instance.
 */
using System;
using Assets.UI_Resources.UI_Scripts.Handlers;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.UI_Resources.UI_Scripts.Text
{
    public class UI_TMPLinkHelper : MonoBehaviour,
        IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler, IPointerUpHandler, IPointerDownHandler
    {
        /// <summary>
        /// With no subscribers the event is null, hence the null checks in the trigger methods.
        /// </summary>
        public static event Action<string, UI_LinkController.LinkOpType> LinkClicked;

        public static event Action<string, UI_LinkController.LinkOpType> LinkHovered;

        private bool _isHovering;
        private TextMeshProUGUI _text;
        private bool _isReady;
        /// <summary>
        /// Index into textInfo.linkInfo of the tinted link; -1 means none.
        /// </summary>
        private int _currentLinkIndex;


        public static void SetAllianceLink(TextMeshProUGUI proTxt, int allianceId)
        {
            proTxt.text = UI_LinkFormatHelper.GetAllianceProfileString(allianceId);
            AddIfMissing(proTxt);
        }

        public static void SetPlayerLink(TextMeshProUGUI proTxt, string playerName)
        {
            proTxt.text = UI_LinkFormatHelper.GetPlayerProfileString(playerName);
            AddIfMissing(proTxt);
        }

        public static void AddIfMissing(TextMeshProUGUI proTxt)
        {
            AddIfMissing(proTxt.gameObject);
        }

        public static void AddIfMissing(GameObject gameObject)
        {
            // The check keeps repeated calls from stacking several helpers on one object.
            if (gameObject.GetComponent<UI_TMPLinkHelper>() == null)
            {
                gameObject.AddComponent<UI_TMPLinkHelper>();
            }
        }

        protected void OnEnable()
        {
            // Clearing the flag makes the next pointer enter run Setup again after a re-enable.
            _isReady = false;
            _text = gameObject.GetComponent<TextMeshProUGUI>();
            _currentLinkIndex = -1;
        }

        protected void OnDisable()
        {
            _text = null;
        }

        protected void LateUpdate()
        {
            if (_isHovering)
            {
                var linkIndex = TMP_TextUtilities.FindIntersectingLink(_text, Input.mousePosition,
                    SingletonSerializedMonoBehaviour<UI_Manager>.Instance.IsOverlay ? null : UI_Camera.CameraInstance);

                if (linkIndex != -1)
                {
                    // Acting only on a change keeps the tint and the hover event from repeating
                    // every frame over the same link.
                    if (_currentLinkIndex != linkIndex)
                    {
                        ClearCurrentLink();

                        _currentLinkIndex = linkIndex;
                        // Alpha is scaled, not replaced: 255 becomes 153 at 0.6.
                        SetCurrentLinkTint(0.6f);

                        var linkInfo = _text.textInfo.linkInfo[linkIndex];
                        TriggerLinkHovered(linkInfo.GetLinkID());
                    }
                }
                else
                {
                    if (_currentLinkIndex != -1)
                    {
                        ClearCurrentLink();
                    }
                    // Runs every frame the pointer sits over non-link text.
                    SingletonSerializedMonoBehaviour<UI_Manager>.Instance.HideHoverTooltip();

                }
            }
        }

        public void Setup()
        {
            _text = gameObject.GetComponent<TextMeshProUGUI>();
            _isReady = true;
        }

        private void ClearCurrentLink()
        {
            // The bounds check skips the reset if the index no longer fits the current link list.
            if (_currentLinkIndex >= 0 && _currentLinkIndex < _text.textInfo.linkInfo.Length)
            {
                ResetCurrentLinkColors();
                _currentLinkIndex = -1;
            }
        }

        private void ResetCurrentLinkColors()
        {
            var tempTxt = _text.text;
            // Setting empty and back makes TextMeshPro regenerate the mesh from the text, which
            // drops the edited vertex colours.
            _text.text = string.Empty;
            _text.text = tempTxt;
        }

        private void SetCurrentLinkTint(float tintValue)
        {
            var link = _text.textInfo.linkInfo[_currentLinkIndex];
            for (var i = 0; i < link.linkTextLength; i++)
            {
                var characterIndex = link.linkTextfirstCharacterIndex + i;
                var ci = GetCharacterInfo(characterIndex);
                // Invisible characters such as spaces have no quad to tint.
                if (!ci.isVisible) { continue; }

                var color = GetCharacterColor(ci);
                color.a = (byte)Mathf.Clamp(color.a * tintValue, 0f, 255f);

                SetCharacterColor(ci, color);
            }

            // The colour edits live in mesh data until this pushes them to the rendered mesh.
            _text.UpdateVertexData(TMP_VertexDataUpdateFlags.Colors32);
        }

        private void SetCharacterColor(TMP_CharacterInfo characterInfo, Color32 newColor)
        {
            if (!characterInfo.isVisible) { return; }
            var materialIndex = characterInfo.materialReferenceIndex;
            var vertexIndex = characterInfo.vertexIndex;

            var vertexColors = _text.textInfo.meshInfo[materialIndex].colors32;
            // Each visible character is a quad of four vertices starting at vertexIndex, so all
            // four get the same colour.
            vertexColors[vertexIndex] = newColor;
            vertexColors[vertexIndex + 1] = newColor;
            vertexColors[vertexIndex + 2] = newColor;
            vertexColors[vertexIndex + 3] = newColor;
        }

        private Color32 GetCharacterColor(TMP_CharacterInfo characterInfo)
        {
            var materialIndex = characterInfo.materialReferenceIndex;
            var meshColors = _text.textInfo.meshInfo[materialIndex].colors32;

            // The first vertex's colour stands for the whole character.
            return meshColors[characterInfo.vertexIndex];
        }

        private TMP_CharacterInfo GetCharacterInfo(int characterIndex)
        {
            return _text.textInfo.characterInfo[characterIndex];
        }


        public void OnPointerEnter(PointerEventData eventData)
        {
            _isHovering = true;
            // Text is only looked up when first hovered after enabling.
            if (!_isReady) { Setup(); }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            _isHovering = false;

            if (_currentLinkIndex != -1)
            {
                ClearCurrentLink();
                SingletonSerializedMonoBehaviour<UI_Manager>.Instance.HideHoverTooltip();
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // The link is found again at click time, not taken from the hover state.
            var linkIndex = TMP_TextUtilities.FindIntersectingLink(_text, Input.mousePosition,
               SingletonSerializedMonoBehaviour<UI_Manager>.Instance.IsOverlay ? null : UI_Camera.CameraInstance);

            if (linkIndex != -1)
            {
                var linkInfo = _text.textInfo.linkInfo[linkIndex];
                TriggerLinkClicked(linkInfo.GetLinkID());
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
        }

        private void TriggerLinkClicked(string linkId)
        {
            if (LinkClicked != null)
            {
                LinkClicked(linkId, UI_LinkController.LinkOpType.Click);
            }
        }
        private void TriggerLinkHovered(string linkId)
        {
            if (LinkHovered != null)
            {
                LinkHovered(linkId, UI_LinkController.LinkOpType.Hover);
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
        }
    }


}
