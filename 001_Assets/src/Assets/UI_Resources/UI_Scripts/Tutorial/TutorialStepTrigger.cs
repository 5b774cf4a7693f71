/*
 * Marks a UI element as the target of a tutorial step. It registers with TutorialManager on Awake
 * and advances the tutorial when its Button is clicked. While active it gets its own canvas
 * components, so it stays clickable while the rest of the UI is masked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Tutorial
{
    /// <summary>
    /// Interactions should be handled on an ancestor since this script disables the GraphicsRayCaster
    /// </summary>
    public class TutorialStepTrigger : MonoBehaviour
    {
        public string Name;

        protected void Awake()
        {
            TutorialManager.Instance.Register(this);

            // Expects a Button on the same GameObject; GetComponent returns null otherwise.
            var button = GetComponent<Button>();
            button.onClick.AddListener(OnClick);

            DismissActiveTrigger();
        }

        protected void OnDestroy()
        {
            TutorialManager.Instance.Unregister(this);
        }

        public void OnClick()
        {
            Debug.Log("Tutorial Step Trigger - OnClick() : " + Name);

            TutorialManager.Instance.Next();
        }

        public void SetAsActiveTrigger()
        {
            // With ignoreParentGroups, parent CanvasGroups such as the one Mask makes
            // non-interactable do not disable this element. The override-sorted Canvas and the
            // GraphicRaycaster give it its own draw order and click detection.
            var canvasGroup = gameObject.AddComponent<CanvasGroup>();
            canvasGroup.interactable = true;
            canvasGroup.ignoreParentGroups = true;

            var canvas = gameObject.AddComponent<Canvas>();
            canvas.overrideSorting = true;
            canvas.sortingOrder = 299;

            gameObject.AddComponent<GraphicRaycaster>();
        }

        public void DismissActiveTrigger()
        {
            var graphicsRayCaster = GetComponent<GraphicRaycaster>();
            var canvas = GetComponent<Canvas>();
            var canvasGroup = GetComponent<CanvasGroup>();

            // Destroy takes effect at end of frame; absent components are skipped.
            if (graphicsRayCaster)
            {
                Destroy(graphicsRayCaster);
            }
            if (canvas)
            {
                Destroy(canvas);
            }
            if (canvasGroup)
            {
                Destroy(canvasGroup);
            }
        }
    }
}
