using Assets.Code.Components.Interface;
using Assets.UI_Resources.UI_Scripts;
using Assets.UI_Resources.UI_Scripts.Panels.PlayerSummary;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the available avatars four per page as a toggle group, with a large preview. The chosen id
/// is passed to a callback.
/// </summary>
[RequireComponent(typeof(PanelHeader))]
public class AvatarSelectionPanel : ViewElementFade
{
    [Header("Avatar Selection Panel")]
    public AvatarImage AvatarImage;

    public GameObject Prefab;
    public RectTransform DisplayList;

    public TextMeshProUGUI InfoLabel;
    public Button AssignButton;

    public Button PreviousButton;
    public Button NextButton;

    private const int _itemsPerPage = 4;

    private string _currentAvatarImageId;
    private string _selectedAvatarImageId;

    private int _currentPage;
    private int _totalPages;

    private ToggleGroup _toggleGroup;

    private Action<string> _callbackAction;

    private readonly List<string> _availableAvatarImageIds = new List<string>();

    /// <summary>
    /// Prepares the state of the dialog to present the provided avatars to the end user
    /// for editing and assignment.
    /// </summary>
    /// <param name="currentAvatarImageId">The avatar we'll indacate is user picked right now</param>
    /// <param name="avatarImageIdsByGroupId">The list of possibles keyed by the group label</param>
    /// <param name="callbackAction">What to do when the user accepts their edits</param>
    public void Setup(string currentAvatarImageId, Dictionary<string, string[]> avatarImageIdsByGroupId, Action<string> callbackAction)
    {
        // Save our callback and current avatar
        _currentAvatarImageId = currentAvatarImageId;
        // Selected starts equal to current, so Assign stays disabled until the player picks a
        // different avatar.
        _selectedAvatarImageId = currentAvatarImageId;
        _callbackAction = callbackAction;

        // Get a list of avatarNames and cache it
        string[] avatarNames = avatarImageIdsByGroupId.SelectMany(x => x.Value).ToArray();
        _availableAvatarImageIds.Clear();
        _availableAvatarImageIds.AddRange(avatarNames);

        // If the current avatar isn't available, select the first available one instead
        if (!_availableAvatarImageIds.Contains(currentAvatarImageId))
        {
            // First throws if no avatar ids were supplied at all.
            _selectedAvatarImageId = _availableAvatarImageIds.First();
        }

        // Determine what page the user is showing (maybe we're gonna force them to 0)
        _currentPage = GetCurrentPage(_selectedAvatarImageId, avatarNames, _itemsPerPage);

        // This is a ceiling division. For example, 9 avatars gives 9/4 + 1 = 3 pages.
        _totalPages = _availableAvatarImageIds.Count / _itemsPerPage + (_availableAvatarImageIds.Count % _itemsPerPage == 0 ? 0 : 1);

        // Reset the non-user-initiated actions
        AssignButton.interactable = false;

        // Now show / set the UI
        DisplayCurrentPage();
        // Select is called directly because setting isOn to the value it already has may not fire
        // onValueChanged.
        Select(true, _selectedAvatarImageId);
    }

    /// <summary>
    /// Given the supplied values, figures out what page of avatars we're looking at
    /// </summary>
    /// <param name="currentAvatarImageId">The avatar that the user should start out looking of</param>
    /// <param name="avatarImageIdsPermitted">The avatars available to pick from</param>
    /// <param name="itemsPerPage">Usually 4, the number of avatars you're showing on a single page</param>
    /// <returns>The zero-based page holding the avatar</returns>
    private int GetCurrentPage(string currentAvatarImageId, string[] avatarImageIdsPermitted, int itemsPerPage)
    {
        // FindIndex returns -1 when the id is missing, and -1/4 is 0 in integer division, so a
        // missing id lands on page 0.
        int avatarIndex = Array.FindIndex(avatarImageIdsPermitted, id => id.Equals(currentAvatarImageId));
        return avatarIndex / itemsPerPage;
    }

    /// <summary>
    /// Make the necessary changes to make the set of avatars that corresponds to the
    /// current page to render.
    /// </summary>
    private void DisplayCurrentPage()
    {
        // Display only those buttons
        PopulateDisplayList(_availableAvatarImageIds.Skip(_currentPage * _itemsPerPage).Take(_itemsPerPage).ToArray());

        // Finally, set the controls to the state
        PreviousButton.interactable = _currentPage != 0;
        // With zero avatars, _totalPages - 1 is -1, so Next stays enabled on page 0.
        NextButton.interactable = _currentPage != _totalPages - 1;
        // Shows at least "1" pages, so an empty list reads as page 1/1.
        InfoLabel.text = String.Format("page" + UI_Manager.Monospace(" {0}/{1}", 2.5f), _currentPage + 1, Math.Max(_totalPages, 1));
    }

    /// <summary>
    /// Takes the layout of 4 avatar name strings and applies update  the explicit button state
    /// </summary>
    /// <param name="avatarNames">The set of 4 avatars to display: overflow and under-flow is trimmed / discard</param>
    private void PopulateDisplayList(string[] avatarNames)
    {
        // For each of our 4 options...
        for (int i = 0; i < _itemsPerPage; i++)
        {
            // Get the child button and its avatarname
            var button = DisplayList.transform.GetChild(i).gameObject;
            // Slots past the end of a short final page are hidden, not removed. Init always
            // creates exactly _itemsPerPage slots.
            button.SetActive(i < avatarNames.Length);
            if (i >= avatarNames.Length)
            {
                continue;
            }
            var avatarName = avatarNames[i];

            // Set the callbacks
            var gameObject = button.GetComponent<Toggle>();
            // The avatar id is stored in the object name. The listener and OffsetSelection read it
            // back from there, so the name must not change.
            gameObject.name = avatarName;

            // Set the state of the button
            var toggle = gameObject.GetComponent<Toggle>();
            toggle.isOn = string.Equals(avatarName, _selectedAvatarImageId);
            toggle.group = _toggleGroup;
            toggle.onValueChanged.RemoveAllListeners();
            // Reads gameObject.name when the toggle changes, so the handler follows whatever id
            // the slot holds now.
            toggle.onValueChanged.AddListener(state => Select(state, gameObject.name));

            // Make sure the avatar name is the avatar image name
            var avatarImage = gameObject.GetComponent<AvatarImage>();
            avatarImage.Setup(avatarName);
        }
    }

    /// <summary>
    /// This does the work of showing the avatar selected in the detailed, big avatar image
    /// slot along the left side of the dialog.
    /// </summary>
    /// <param name="state"></param>
    /// <param name="avatarName"></param>
    private void Select(bool state, string avatarName)
    {
        // A toggle group also fires false for the toggle that was switched off, and that call is
        // ignored.
        if (!state)
        {
            return;
        }

        _selectedAvatarImageId = avatarName;
        AvatarImage.Setup(_selectedAvatarImageId);
        AssignButton.interactable = _selectedAvatarImageId != _currentAvatarImageId;
    }

    public override void Init(AViewElement parent = null)
    {
        base.Init(parent);

        PanelHeader.SetupHeader("Avatar Inventory");

        // The slots are created once, here, and later pages only reuse them. DisplayList must hold
        // exactly these children.
        _toggleGroup = DisplayList.GetComponent<ToggleGroup>();

        for (int i = 0; i < _itemsPerPage; i++)
        {
            var gameObject = Instantiate(Prefab, DisplayList, false);

            var toggle = gameObject.GetComponent<Toggle>();
            toggle.group = _toggleGroup;
        }
    }

    private float _lastTrigger;
    private const float _triggerThreshold = 0.08f;
    public void Previous()
    {
        // Calls less than 0.08 seconds after the last accepted one are dropped, so a held or
        // repeated input moves only one step.
        if (Time.time - _lastTrigger > _triggerThreshold)
        {
            OffsetSelection(false);

            // Save the trigger time
            _lastTrigger = Time.time;
        }
    }

    public void Next()
    {
        if (Time.time - _lastTrigger > _triggerThreshold)
        {
            OffsetSelection(true);

            // Save the trigger time
            _lastTrigger = Time.time;
        }
    }

    public void PreviousPage()
    {
        var nextPage = _currentPage - 1;
        if (nextPage < 0)
        {
            nextPage = 0;
        }
        if (_currentPage == nextPage)
        {
            return;
        }

        _currentPage = nextPage;
        DisplayCurrentPage();
    }

    public void NextPage()
    {
        var nextPage = _currentPage + 1;
        // When _totalPages is 0 this gives -1, which differs from page 0, so _currentPage would
        // become -1.
        if (nextPage >= _totalPages)
        {
            nextPage = _totalPages - 1;
        }
        if (_currentPage == nextPage)
        {
            return;
        }

        _currentPage = nextPage;
        DisplayCurrentPage();
    }

    private void OffsetSelection(bool forward)
    {
        // Get the selection on the visible panel
        var toggle = _toggleGroup.ActiveToggles().First();

        // Get the index of the toggle in the current panel
        var index = toggle.transform.GetSiblingIndex();

        // Increment or decrement the siblings index in the appropriate direction and
        // limit it to the number of displayed buttons
        var offset = forward ? 1 : -1;
        // The clamp stays within the visible page. The list index below decides whether the
        // selection should move to the next or previous page.
        index = Mathf.Clamp(index + offset, 0, DisplayList.GetComponentsInChildren<Toggle>().Length - 1);

        // Actually select the next toggle
        DisplayList.GetComponentsInChildren<Toggle>()[index].isOn = true;

        // Determine if the selection runs off the end of the current panel
        var nextIndex = Mathf.Clamp(_availableAvatarImageIds.IndexOf(toggle.name) + offset, 0, _availableAvatarImageIds.Count - 1);

        // Determine the new page and update the display if necessary
        var newPage = nextIndex / _itemsPerPage;
        if (_currentPage == newPage)
        {
            return;
        }

        _currentPage = newPage;
        DisplayCurrentPage();

        // If that happened, we need to update the newly-displayed selections index
        index = !forward ? _itemsPerPage - 1 : 0;
        DisplayList.GetComponentsInChildren<Toggle>()[index].isOn = true;
    }

    public void AssignAvatar()
    {
        // Disabled before the callback runs, so a second click cannot assign the avatar twice.
        AssignButton.interactable = false;

        if (_callbackAction != null)
        {
            _callbackAction(_selectedAvatarImageId);
        }

        UI_PanelManager.Instance.Dismiss<AvatarSelectionPanel>();
    }
}
