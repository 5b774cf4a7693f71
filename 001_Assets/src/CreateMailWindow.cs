/*
 * Collects a mail title, comma-separated recipient names and body text, checks them, and sends a
 * create-mail operation through NetworkRelay. OnEnable registers the response handler and clears
 * every input, and OnDisable removes the handler and clears the inputs again. Because enabling
 * wipes the fields, a Setup overload must be called after the window is shown to prefill
 * recipients or reply details. A response with return code 0 makes the panel manager toggle the
 * dialog.
 */
using System;
using System.Linq;
using Assets.Code.Components.Interface;
using Assets.UI_Resources.UI_Scripts;
using Prosper;
using Prosper.Commons.Entities.Messages;
using Starborne.Client.Assets.Code.Components.Network;
using Starborne.Commons.Networking;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Manage the UI for creating individual mail messages
/// </summary>
public class CreateMailWindow : ViewElementFade
{
    // --------------
    //   PUBLIC FIELDS
    // --------------
    #region misc-public

    private const string _charactersRemainingText = " characters remaining";

    #endregion


    [Header("Mail - General")] public TMP_InputField TitleInput;
    public TMP_InputField RecipientInput;

    [Header("Replicant Mail")] public GameObject ReplicantContainer;
    public TextMeshProUGUI MailBeingRepliedTo;

    [Header("New Mail")] public TMP_InputField MailContentInput;


    [Header("Footer")] public TextMeshProUGUI CharactersRemaining;
    public Button SendButton;

    private EventSystem _eventSystem;

    // ---------------
    //   MONOBEHAVIOUR
    // ---------------

    public override void OnEnable()
    {
        base.OnEnable();

        _eventSystem = EventSystem.current;

        // Registered here and removed in OnDisable, so create-mail responses are handled only
        // while this window is enabled.
        NetworkRelay.AddListener(OperationCode.MessagesCreateMail, OnCreateMailResponse);

        // Just in case we leave stuff from last time
        TitleInput.characterLimit = 32;
        TitleInput.text = string.Empty;
        RecipientInput.text = string.Empty;
        MailBeingRepliedTo.text = string.Empty;
        MailContentInput.text = string.Empty;
        MailContentInput.characterLimit = 1024;

        // With the body just cleared, this shows "1024 characters remaining".
        UpdateCharactersRemaining();
    }


    public override void OnDisable()
    {
        base.OnDisable();

        NetworkRelay.RemoveListener(OperationCode.MessagesCreateMail, OnCreateMailResponse);

        TitleInput.text = string.Empty;
        RecipientInput.text = string.Empty;
        MailBeingRepliedTo.text = string.Empty;
        MailContentInput.text = string.Empty;
    }


    public override void Init(AViewElement parent = null)
    {
        base.Init(parent);

        PanelHeader.SetupHeader("New Mail");
    }


    /// <summary>
    /// For simple mail. I.e. nothing to hide
    /// </summary>
    public void Setup()
    {
        ReplicantContainer.SetActive(false);
    }

    /// <summary>
    /// For simple mail with selected recipients, i.e. using (i) icon
    /// </summary>
    public void Setup(params Player[] players)
    {
        // Players named Ann and Bob give "Ann,Bob", the same comma form that SendMail splits.
        var recipientString = string.Join(",", players.Select(x => x.Name).ToArray());
        RecipientInput.text = recipientString;

        // Hides the reply panel, which a previous reply setup may have left visible.
        Setup();
    }

    /// <summary>
    /// For replicant messages - they add a little extra component to the dialog
    /// </summary>
    public void Setup(MailMessage replyToMail)
    {
        ReplicantContainer.SetActive(true);

        var title = "Reply:" + replyToMail.Title;

        // The prefix counts toward the limit. A 40-character original title becomes a 46-character
        // string here and is cut to its first 32 characters.
        if (title.Length > 32)
        {
            title = title.Substring(0, 32);
        }


        TitleInput.text = title;
        RecipientInput.text = replyToMail.SenderName;
        MailBeingRepliedTo.text = replyToMail.Content;


        UpdateCharactersRemaining();
    }


    // -------
    //   OTHER
    // -------
    public void SendMail()
    {
        // Title Length Check
        var title = TitleInput.text;
        if (title.Length < 1)
        {
            UI_PanelManager.Instance.Show<GenericInfo>()
                .Setup("Please enter a title for your message", null);
            return;
        }


        // Recipient valid check
        var recipients = RecipientInput.text.Replace(" ", string.Empty).Split(',');
        // Sending is blocked if PlayerManager.Named returns null for any one of the names.
        if (recipients.Select<string, Player>(PlayerManager.Named).Any(x => x == null))
        {
            UI_PanelManager.Instance.ToggleGenericInfo()
                .Setup("The recipient of your message cannot be found", null);
            return;
        }


        // Content Length Check
        var content = MailContentInput.text;
        if (content.Length == 0)
        {
            UI_PanelManager.Instance.ToggleGenericInfo()
                .Setup("Your message is empty", null);
            return;
        }


        NetworkRelay.SendOperation(OperationCode.MessagesCreateMail,
                                   new ParameterPair(ParameterCode.MessageRecipientNames, recipients),
                                   new ParameterPair(ParameterCode.Subject, title),
                                   new ParameterPair(ParameterCode.Message, content));

        // Only the body is cleared, so the title and recipients stay filled in for the next
        // message.
        MailContentInput.text = string.Empty;
    }


    public void UpdateCharactersRemaining()
    {
        // With the 1024 limit and 100 characters typed, this shows "924 characters remaining".
        CharactersRemaining.text = (MailContentInput.characterLimit -
                                    MailContentInput.text.Length) + _charactersRemainingText;
    }


    /// <summary>
    /// Tab through the inputs in the dialog to make things more streamlined
    /// </summary>
    public void TabNavigation()
    {
        // Expects a selected object that carries a Selectable, and follows that Selectable's
        // downward navigation link.
        var next = _eventSystem.currentSelectedGameObject
                               .GetComponent<Selectable>()
                               .FindSelectableOnDown();

        if (next == null)
        {
            return;
        }

        var inputfield = next.GetComponent<InputField>();

        // A simulated click puts the input field into editing before selection moves to it.
        if (inputfield != null)
        {
            inputfield.OnPointerClick(new PointerEventData(_eventSystem));
        }

        _eventSystem.SetSelectedGameObject(next.gameObject, new BaseEventData(_eventSystem));
    }

    private void OnCreateMailResponse(ExitGames.Client.Photon.OperationResponse response)
    {
        // Return code 0 is treated as success, and other codes leave the dialog open with its
        // contents.
        if (response.ReturnCode == 0)
        {
            // Passing a null message toggles the create-mail dialog without reply details.
            UI_PanelManager.Instance.ToggleCreateMailDialog((MailMessage)null);
        }
    }
}
