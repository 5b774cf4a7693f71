/*
 * Writes one chat row's text from either a received message or a sender and text pair. The message
 * path shows the message's own time in local HH:mm and a tell link for the sender in a smaller
 * header, then the body with any '<' shown literally rather than read as a tag.
 */
namespace Assets.UI_Resources.UI_Scripts.Panels.Chat
{
    using System;
    using Assets.UI_Resources.UI_Scripts.Handlers;
    using TMPro;
    using UnityEngine;

    public class ChatMessageItem : Assets.Code.Components.Interface.ViewElement
    {
        public TextMeshProUGUI MessageContent;

        public void Initialize(string senderName, JsonChatMessage message)
        {
            var displayTime = message.Time.ToLocalTime().ToString("HH:mm");
            // The style opens before the header and closes before the body, so only the header is
            // styled: 14:05 gives <style="ternary"><size=-2>[14:05][tell]:</size>, a newline,
            // </style>, then the escaped text.
            MessageContent.text = String.Format("{3}<size=-2>[{0}][{1}]:</size>\n{4}{2}", displayTime, UI_LinkFormatHelper.GetTellString(senderName), EscapeRichText(message.Text), "<style=\"ternary\">", "</style>");
        }

        private static string EscapeRichText(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            // For example, a<b becomes a<noparse><</noparse>b, while null and empty text are
            // returned unchanged.
            return text.Replace("<", "<noparse><</noparse>");
        }

        public void Initialize(string senderName, string messageText)
        {
            if (senderName == null)
            {
                MessageContent.text = String.Format("{0}", messageText);
            }
            else
            {
                var displayName = senderName;
                var displayText = "[{0}][{1}]: {2}";
                // This uses the current clock in 12-hour form with AM/PM, not any message time.
                MessageContent.text = String.Format(displayText, DateTime.Now.ToString("hh:mm:ss tt"), displayName, messageText);
            }
        }
    }
}
