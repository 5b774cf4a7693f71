/*
 * Shows a notification tied to a map hex; GoTo moves the camera there when the position is known,
 * and OnProceed destroys the dialog.
 */
using Prosper;
using Prosper.ClientObjects.Notifications;
using UnityEngine;
using UnityEngine.UI;
using Extensions = Assets.UI_Resources.UI_Scripts.Extensions;


public class PositionBoundNotificationDialog : MonoBehaviour
{
    public Text HeaderText;
    public Text Message;

    private HexIndex _position;

    public void Open(PositionBoundNotification data)
    {
        HeaderText.text = data.Title;
        Message.text = Extensions.Loc(data.Message, false);
        _position = data.Position;
    }

    public void OnProceed()
    {
        Destroy(gameObject);
    }

    public void GoTo()
    {
        // HexIndex.Unknown marks notifications without a usable position, so the camera stays put.
        if (_position != HexIndex.Unknown)
        {
            RtsCameraControl.Instance.GoToHex(_position);
        }
    }
}
