/*
 * Fills one row of the message list from a MessageHeader and, when the row is read, asks the
 * server for that message's content. MessageWindow's OnMessageRead handles the reply.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;
using Assets.UI_Resources.UI_Scripts;
using Starborne.Commons.Networking;
using Prosper.Messages;

public class MessageItem : MonoBehaviour
{
    [HideInInspector]
    public MessageHeader Message;

    public CanvasGroup MessageStatusCanvasGroup;
    public UI_ColorSetterSingle MessageStatusColorSetter;
    public TextMeshProUGUI Subject;
    public TextMeshProUGUI Sender;
    public TextMeshProUGUI Date;

    // Use this for initialization
    public void Setup(MessageHeader message) {

        if (message == null)
        {
            throw new NullReferenceException();
        }

        Message = message;

        Subject.text = message.Title.LocalizeKeys();
        Sender.text = message.SenderName;
        // Formats as day/month/two-digit year with 24-hour time.
        Date.text = message.Date.ToString("dd/MM/yy HH:mm:ss");

        // Read messages use the content color at quarter opacity, and unread ones use the
        // readable-text color at full opacity.
        MessageStatusColorSetter.ColorSetting = message.Read ? UI_ColorSetterSingle.ColorSettings.UI_Content : UI_ColorSetterSingle.ColorSettings.UI_Text_Readable;
        MessageStatusCanvasGroup.alpha = message.Read ? 0.25f : 1f;
    }

    public void ReadMessage()
    {
        // Uses the Message stored by Setup, so Setup must run first.
        Prosper.NetworkRelay.SendOperation(Prosper.OperationCode.MessageRead, new ParameterPair(ParameterCode.MessageId, Message.Id));
    }
}
