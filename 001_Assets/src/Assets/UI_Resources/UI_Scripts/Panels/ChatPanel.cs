/*
 * Chat panel that spawns channel and message rows from prefabs into their containers and can empty
 * either container. On enable, ToggledOn defaults to true and is replaced by the stored startup
 * preference when one exists, then Init runs if AutoInit is set. Both creators share createPrefab,
 * which instantiates, parents and returns the requested component.
 */
using Assets.Code.Components.Interface;
using Assets.UI_Resources.UI_Scripts.Panels.Chat;
using Starborne.Client.Assets.Code.ClientModel.Handlers;
using TMPro;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class ChatPanel : ViewElementFade
    {
        public GameObject ChannelItemPrefab;
        public GameObject ChatMessageItemPrefab;

        public RectTransform ChannelContainer;
        public RectTransform MessageContainer;

        public TextMeshProUGUI CurrentChannelName;
        public TMP_InputField ChatInputField;


        public const string SHOW_CHAT_ON_STARTUP = "showChatOnStartup";

        public override void OnEnable()
        {
            ToggledOn = true;
            if (StarbornePrefs.HasKey(SHOW_CHAT_ON_STARTUP))
            {
                // bool.Parse accepts only true or false text, ignoring case, so any other stored
                // value throws.
                ToggledOn = bool.Parse(StarbornePrefs.GetString(SHOW_CHAT_ON_STARTUP));
            }
            if (AutoInit)
            {
                Init();
            }
        }

        public ChatChannelItem CreateChannelItem()
        {
            return createPrefab<ChatChannelItem>(ChannelItemPrefab, ChannelContainer);
        }

        public ChatMessageItem CreateChatMessageItem()
        {
            return createPrefab<ChatMessageItem>(ChatMessageItemPrefab, MessageContainer);
        }

        public void ClearChannels()
        {
            foreach (Transform child in ChannelContainer)
            {
                // Destroy is deferred to the end of the frame, so iterating the container while
                // destroying is allowed, but the children remain until then.
                Destroy(child.gameObject);
            }
        }

        public void ClearMessages()
        {
            foreach (Transform child in MessageContainer)
            {
                Destroy(child.gameObject);
            }
        }

        T createPrefab<T>(GameObject prefab, RectTransform parent)
        {
            GameObject newObj = Instantiate(prefab); //spawn object
            // Passing false keeps the prefab's local layout instead of preserving its world
            // position under the new parent.
            newObj.transform.SetParent(parent, false);
            return newObj.GetComponent<T>();
        }
    }
}
