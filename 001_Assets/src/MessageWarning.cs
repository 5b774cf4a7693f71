/*
 * Flashes a new-mail indicator. While enabled it listens for the message-received network event
 * and turns on a looping fade and a pop-in icon. MessageWindow.Refresh calls Toggle(false) to hide
 * it.
 */
using ExitGames.Client.Photon;
using Starborne.Client;
using Starborne.Client.Assets.Code.Components.Network;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Prosper;

public class MessageWarning : SingletonMonoBehaviour<MessageWarning>
{
    public Image Graphics;
    public Image Icon;

	// Use this for initialization
	public void Start ()
	{
	    Graphics.enabled = false;
	    Icon.enabled = false;
	}

	public void OnEnable()
	{
		NetworkRelay.AddListener(EventCode.MessageRecieved, OnMessageReceived);
	}

	public void OnDisable()
	{
		NetworkRelay.RemoveListener(EventCode.MessageRecieved, OnMessageReceived);
	}

    private void OnMessageReceived(EventData data)
    {
		Toggle(true);
    }

	public void Toggle(bool state)
	{
		// Stops running tweens first so that repeated calls don't stack a second endless loop.
		Graphics.DOKill();
		Icon.DOKill();

	    if (state)
	    {
	        Graphics.enabled = true;
	        // Loops -1 means forever, and each loop fades alpha to zero over 0.3 s.
	        Graphics.DOFade(0f, 0.3f).SetEase(Ease.InOutSine).SetLoops(-1);

	        Icon.enabled = true;
	        Icon.transform.localScale = Vector3.zero;
	        Icon.transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack);
	    }
	    else
	    {
	        Graphics.enabled = false;
	        Icon.enabled = false;
	    }
	}
}
