using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Assets.Code.Components.Interface;
using Assets.UI_Resources.UI_Scripts;
using DravaRix;
using Starborne.Client.Assets.Code;
using Starborne.Client.Assets.Code.WebCore;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A class for our ViewElement that contains the urwatping interface.
/// </summary>
[RequireComponent(typeof(PanelHeader))]
public class SupportTicketWindow : ViewElementFade
{
    //Editor References

    #region buttons and other serialized fields

    /// <summary>Title text box</summary>
    public InputField TitleInput;

    /// <summary>Description text box</summary>
    public InputField DescriptionInput;

    /// <summary>Setup the game object for missing title</summary>
    public GameObject TitleMissingContainer;

    /// <summary>Setup the game object for missing description</summary>
    public GameObject DescriptionMissingContainer;

    /// <summary>The gameobject wrapper for our status text</summary>
    public GameObject StatusContainer;

    /// <summary>Our text element for our status</summary>
    public TextMeshProUGUI StatusText;

    /// <summary>Button for clearing all attachments</summary>
    public Button ClearAttachmentsButton;

    /// <summary>Text element for our number of attachments</summary>
    public TextMeshProUGUI AttachmentText;

    /// <summary>Instructs Unity to dynamically build the script fileChooser</summary>
    public FileChooser FileChooser;

    /// <summary>A reference to our displayed image</summary>
    public Image Image;

    /// <summary>A property holding the base address to our ticket service</summary>
    public string CustomerSupportPath = ClientConfig.ApiUrl + "/support/";
    #endregion

    #region private members

    /// <summary>Service for posting a ticket to the backend</summary>
    private TicketService _ticketService;

    /// <summary>Service for posting a system information log to the backend</summary>
    private SystemInfoService _systemInfoService;

    /// <summary>Service for posting attachments to the backend</summary>
    private AttachmentService _attachmentService;

    /// <summary>A local list of file paths for attachments</summary>
    private List<string> _attachmentPaths;

    /// <summary>Const byte for allowed memory size</summary>
    private const int _allowedMegSize = 8;

    /// <summary>Const byte for allowed memory size</summary>
    private const int _allowedByteSize = _allowedMegSize * 1024 * 1024;
    #endregion



    //Events
    private void _ticketService_OnResponse(WWW www)
    {
        //Say that we were able to post the ticket (only if successful). Then log out
        if (string.IsNullOrEmpty(www.error) && _ticketService.IsFinished)
        {
            SetStatusMessage("Success!");
        }
        else
        {
            SetStatusMessage(www.error);
        }

        // Fields and attachments are cleared and the window is dismissed on failure as well as
        // success, so the player's text is not kept after an error.
        Clear();
        SingletonMonoBehaviour<UI_PanelManager>.Instance.DismissCurrentExclusive();
    }

    /// <summary>Every time the user shows and hides from the interface</summary>
    public override void OnEnable() 
    {
        base.OnEnable();
        // Each enable creates fresh services and an empty attachment list, so a reopened window
        // starts with no attachments and unset finished flags.
        _ticketService = new TicketService();
        _systemInfoService = new SystemInfoService();
        _attachmentService = new AttachmentService();
        _attachmentPaths = new List<string>();

        StatusContainer.SetActive(false);

        //Subscribe to our ticket service
        _ticketService.OnResponse += _ticketService_OnResponse;
    }

    /// <summary>On disable</summary>
    public override void OnDisable()
    {
        base.OnDisable();

        //Unsubscribe our ticket service
        _ticketService.OnResponse -= _ticketService_OnResponse;
    }

    /// <summary>
    /// Update behavior
    /// </summary>
    public override void Update()
    {
        base.Update();

        //Update our attachment logic
        switch(_attachmentPaths.Count)
        {
            // One attachment shows its file name and two or more show a count. The clear button is
            // hidden only when the list is empty.
            case 0:
                AttachmentText.text = "No files attached...";
                ClearAttachmentsButton.gameObject.SetActive(false);
                break;
            case 1:
                AttachmentText.text = Path.GetFileName(_attachmentPaths[0]);
                ClearAttachmentsButton.gameObject.SetActive(true);
                break;
            default:
                AttachmentText.text = "There are " + _attachmentPaths.Count + " files attached.";
                ClearAttachmentsButton.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>Initialize the ViewElementFade</summary>
    public override void Init(AViewElement parent = null)
    {
        base.Init(parent);
        PanelHeader.SetupHeader("User Feedback");
    }

    /// <summary>Logic for making sure information is collected before the urwatping ticket is sent to the backend</summary>
    /// <returns>True if all information has been entered</returns>
    private bool HasTitleAndDescription()
    {
        bool isTitleMissing = TitleInput.text == null || TitleInput.text.IsEmpty();
        bool isDescriptionMissing = DescriptionInput.text == null || DescriptionInput.text.IsEmpty();

        // Both markers are updated in one pass, so every missing field is flagged at once.
        TitleMissingContainer.SetActive(isTitleMissing);
        DescriptionMissingContainer.SetActive(isDescriptionMissing);

        return !isTitleMissing && !isDescriptionMissing;
    }

    /// <summary>The submit button: posts the ticket once it has a title and description, then its attachments and the system information</summary>
    public void SubmitButtonClicked()
    {
        if (!HasTitleAndDescription())
            return;

        string token = SingletonMonoBehaviour<WebCoreService>.Instance.AccessToken;
        TicketRequestModel ticket = new TicketRequestModel { Title = TitleInput.text, Description = DescriptionInput.text };
        StartCoroutine(_ticketService.SubmitPetition(ticket, CustomerSupportPath, token, ticketId =>
        {
            // A null id means the ticket was not created, so there is nothing to attach to.
            if (ticketId == null)
                return;
            SendAttachments(CustomerSupportPath, ticketId, token);
            StartCoroutine(_systemInfoService.SendSystemInfo(CustomerSupportPath, ticketId, token));
        }));
    }

    /// <summary>Sends out all attachments associated with the ticket</summary>
    /// <param name="ticketId">The ID of the ticket to attach</param>
    public void SendAttachments(string customerSupportPath, string ticketId, string token)
    {
        if (_attachmentPaths.Count == 0)
        {
            _attachmentService.IsFinished = true;
            return;
        }

        // Each attachment gets its own coroutine and request. They run concurrently, so the order
        // they reach the backend is not fixed.
        foreach (string path in _attachmentPaths)
        {
            StartCoroutine(_attachmentService.SendAttachment(customerSupportPath, path, ticketId, token));
        }

        _attachmentService.IsFinished = true;
    }

    /// <summary>Logic for loading an image from a user's computer</summary>
    public void LoadImageButtonClicked()
    {
        // The chooser offers only png, jpeg and jpg files.
        FileChooser.setup(FileChooser.OPENSAVE.OPEN, "png|jpeg|jpg");

        FileChooser.CallbackYes = delegate (string filename)
        {
            FileChooser.gameObject.SetActive(false);

            if (!File.Exists(filename))
            {
                Debug.Log("The file does not exist: " + filename);
                return;
            }
            byte[] data = File.ReadAllBytes(filename);

            // The limit is 8 × 1024 × 1024 = 8,388,608 bytes, and a file of exactly that size is
            // rejected. The whole file is read before this check.
            if (data.Length >= _allowedByteSize)
            {
                Debug.Log("The file is to large: " + data.Length);
                SetStatusMessage($"Maximum file size is {_allowedMegSize} MB");
                StartCoroutine(CloseStatusPanel());
                return;
            }

            // LoadImage replaces the 2×2 placeholder size with the image's own dimensions.
            Texture2D texture = new Texture2D(2, 2); // Create an empty Texture; size doesn't matter
            texture.LoadImage(data); // Load the imagedata into the texture (size is set automatically)

            // The pivot is at the bottom-left. Only the most recently loaded image is previewed,
            // while up to five paths are kept.
            Image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
            AddToAttachmentList(filename);

            Debug.Log(filename);
        };
        FileChooser.CallbackNo = delegate ()
        {
            FileChooser.gameObject.SetActive(false);
        };
    }

    /// <summary>Adds the file name to our list of attachments</summary>
    private void AddToAttachmentList(string filename) 
    {
        // The list is capped at five entries. The same path can be added more than once and counts
        // each time.
        if (_attachmentPaths.Count >= 5)
        {
            SetStatusMessage("Maximum attachments reached");
            StartCoroutine(CloseStatusPanel());
            return;
        }

        _attachmentPaths.Add(filename);
    }

    /// <summary>Clears any current attachment associated with the support request</summary>
    public void ClearAttachments()
    {
        Image.sprite = null;
        _attachmentPaths.Clear();
    }

    /// <summary>Sets the text value of our status container</summary>
    /// <param name="message">The message to set as our status</param>
    private void SetStatusMessage(string message)
    {
        StatusContainer.SetActive(true);
        StatusText.text = message;
    }

    /// <summary>A coroutine that automatically turns off the status container</summary>
    private IEnumerator CloseStatusPanel()
    {
        // The status is hidden after two seconds, whatever message it holds by then.
        yield return new WaitForSeconds(2);
        StatusContainer.SetActive(false);
    }

    /// <summary>Helper method for clearing all fields</summary>
    private void Clear()
    {
        TitleInput.text = string.Empty;
        DescriptionInput.text = string.Empty;
        Image.sprite = null;
        _attachmentPaths.Clear();
    }
}
