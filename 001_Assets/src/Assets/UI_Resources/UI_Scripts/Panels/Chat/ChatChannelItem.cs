namespace Assets.UI_Resources.UI_Scripts.Panels.Chat
{
    using System;
    using Assets.UI_Resources;
    using Assets.UI_Resources.UI_Scripts.Panels.ToolTip;
    using DG.Tweening;
    using Prosper;
    using DravaRix.UnityExtensions;
    using TMPro;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    /// <summary>
    /// Channel list entry: left click opens the channel, right click offers to close it, and hover
    /// shows highlight and tooltip.
    /// </summary>
    public class ChatChannelItem : Assets.Code.Components.Interface.ViewElement, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
    {
        #region Channel

        [Header("Channel")]
        public Color ActiveColor;
        public Image ActiveVisual;
        public Image UnreadVisual;
        public Image HighlightVisual;
        public TextMeshProUGUI ChannelName;
        public Toggle Toggle;
        public Button LeaveChannelButton;

        public string ChannelNameId { get; private set; }

        #endregion
        public void Setup(string channelName, bool isActive = false)
        {
            ChannelNameId = channelName;
            // Ids shaped like "type:name" show only the part after the first colon, so
            // "alliance:Foo" displays "Foo"; ids without a colon display whole.
            string[] channelSplit = ChannelNameId.Split(':');
            ChannelName.text = channelSplit.Length > 1 ? channelSplit[1] : ChannelNameId;
            // Every setup starts with leave button, unread and highlight hidden, so a reused entry
            // carries no stale state.
            LeaveChannelButton.gameObject.SetActive(false);
            UnreadVisual.enabled = false;
            HighlightVisual.enabled = false;
            SetAsActiveChannel(isActive);
        }

        public void OnLeaveClicked()
        {
            SingletonSerializedMonoBehaviour<UI_Manager>.Instance.HideHoverTooltip();
            var chatPanelPresenter = FindObjectOfType<ChatPanelPresenter>();
            chatPanelPresenter.LeaveChannel(ChannelNameId);
        }

        public void SetAsActiveChannel(bool isActive)
        {
            Toggle.isOn = isActive;
            SetColors(isActive);
        }

        public override void OnStateChanged(Assets.Code.Components.Interface.DisplayLayerType layer, Assets.Code.Components.Interface.DisplayModeType mode)
        {
            base.Color(this, false, 1);
            // Colors follow the toggle state rather than a stored flag, so a mode change keeps the
            // active channel's color.
            SetColors(Toggle.isOn);
        }

        void SetColors(bool state)
        {
            Color normalColor, highlightColor;

            normalColor = UI_ColorSetter.GetColorScheme().BorderPrimary.Color;
            highlightColor = state ? ActiveColor : normalColor;

            LeaveChannelButton.image.color = highlightColor;
            ChannelName.color = highlightColor;
            // Unread color takes the scheme's border color, and the alpha is read first so the
            // blinking fade level survives the recolor.
            var newAlpha = UnreadVisual.color.a;
            UnreadVisual.color = normalColor;
            UnreadVisual.color.SetAlpha(newAlpha);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            switch (eventData.button)
            {
                case PointerEventData.InputButton.Left:
                    if (SingletonSerializedMonoBehaviour<UI_Manager>.Instance.PreventCustomLeftClickInteractions)
                    {
                        Debug.Log("Custom Left Click Interactions are Disabled from the UI_Manager");
                    }
                    else
                    {
                        var chatPanelPresenter = FindObjectOfType<ChatPanelPresenter>();
                        chatPanelPresenter.ShowChannel(ChannelNameId);
                        SetAsRead();
                    }
                    break;
                case PointerEventData.InputButton.Right:
                    if (ChannelCanBeClosed())
                    {
                        if (SingletonSerializedMonoBehaviour<UI_Manager>.Instance.PreventCustomRightClickInteractions)
                        {
                            Debug.Log("Custom Right Click Interactions are Disabled from the UI_Manager");
                        }
                        else
                        {
                            // Closing goes through a confirm dialog; OnLeaveClicked runs only if
                            // the player picks "Yes".
                            var confirmDialog = SingletonMonoBehaviour<UI_PanelManager>.Instance.ToggleGenericDialog();
                            confirmDialog.Setup("Close conversation channel?", "Yes", "No", OnLeaveClicked);
                        }
                    }
                    break;
                case PointerEventData.InputButton.Middle:
                    if (SingletonSerializedMonoBehaviour<UI_Manager>.Instance.PreventCustomMiddleClickInteractions)
                    {
                        Debug.Log("Custom Middle Click Interactions are Disabled from the UI_Manager");
                    }
                    break;
                default:
                    // Any button other than left, right or middle throws here.
                    throw new ArgumentOutOfRangeException();
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // The active channel never shows the hover highlight, as it is already marked.
            HighlightVisual.enabled = !Toggle.isOn;
            if (ChannelCanBeClosed())
            {
                SingletonSerializedMonoBehaviour<UI_Manager>.Instance.ShowHoverTooltip("RMB: close");
            }
        }

        bool ChannelCanBeClosed()
        {
            var localPlayer = Player.Me;
            // Closing is refused for the player's own alliance channel (matched by display name)
            // and for Global, Support and Log (matched by full id).
            return !((localPlayer.Alliance() != null && ChannelName.text.Equals(localPlayer.Alliance().Name)) //Local player alliance is master
                    || (ChannelNameId.Equals("Global") || ChannelNameId.Equals("Support")) //Global Channel
                    || ChannelNameId.Equals("Log")); //Log Channel
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            LeaveChannelButton.gameObject.SetActive(false);
            // Clearing selection keeps the entry from staying selected after the pointer leaves.
            EventSystem.current.SetSelectedGameObject(null);
            HighlightVisual.enabled = !Toggle.isOn;
            SingletonSerializedMonoBehaviour<UI_Manager>.Instance.HideHoverTooltip();
        }

        public void SetAsUnread()
        {
            UnreadVisual.enabled = true;
            // Running tweens are killed first so repeated unread calls never stack several fades.
            UnreadVisual.DOKill();
            // Fades to zero and back forever until SetAsRead kills it; -1 means infinite loops.
            UnreadVisual.DOFade(0, 0.5f).SetLoops(-1, LoopType.Yoyo);
        }

        public void SetAsRead()
        {
            UnreadVisual.enabled = false;
            UnreadVisual.DOKill();
        }
    }
}
