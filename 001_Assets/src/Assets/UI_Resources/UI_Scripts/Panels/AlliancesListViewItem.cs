using Assets.Code.Components.Interface.Controls.ListView;
using Assets.Code.Components.Interface.ScriptableObjects;
using Assets.UI_Resources.UI_Scripts.Handlers;
using Assets.UI_Resources.UI_Scripts.Text;
using Starborne.Client.Handlers;
using Prosper;
using Prosper.Entities.Alliances;
using DravaRix;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    /// <summary>
    /// One row of the alliance list, built from the cell columns of a list-view style and then
    /// filled from a single alliance.
    /// </summary>
    public class AlliancesListViewItem : ListViewItem
    {
    public RectTransform CellContainer;

    private Image _colorSprite;

    private Button _colorButton;

    private TextMeshProUGUI _nameLabel;

    private TextMeshProUGUI _leaderLabel;

    private TextMeshProUGUI _memberCountLabel;

    private Button[] _actionButtons;

    private CanvasGroup _group;

    private Alliance _alliance;

    /// <summary>
    /// Fetched on first access and cached, so the component lookup runs once per row.
    /// </summary>
    public CanvasGroup Group
    {
        get
        {
            return _group ?? (_group = GetComponent<CanvasGroup>());
        }
    }

    public Alliance Alliance
    {
        get
        {
            return _alliance;
        }
    }

    /// <summary>
    /// SetupRowCells must run before UpdateValues, because UpdateValues writes into the labels and
    /// buttons that SetupRowCells assigns.
    /// </summary>
    public void Initialize(Style_ListView styleListView, Alliance alliance)
    {
        // Set the member reference
        _alliance = alliance;

        // Populate the individual cells with the definitions provided in the style object
        SetupRowCells(styleListView);

        // Actually setup the values
        UpdateValues(alliance);
    }

    /// <summary>
    /// Reads from the stored alliance, not from the argument, so a caller that passes a newer
    /// instance still gets the values of the alliance given to Initialize.
    /// </summary>
    public void UpdateValues(Alliance updatedAlliance)
    {
        // Set the display values for the new member
        _nameLabel.SetAllianceLink(_alliance.Id);

        // The null check comes after the name link has already read the alliance Id, so in
        // practice it only guards this line.
        _leaderLabel.text = _alliance == null ? "???" : _alliance.GetLeaderPlayer().Name.GetPlayerProfileString();

        // This is a special case to support the "..." link indicating something has
        // been stripped out of the linked text.
        UI_TMPLinkHelper.AddIfMissing(_leaderLabel);

        // Counts every empire whose AllianceId matches, which walks all empires once per row on
        // each refresh.
        _memberCountLabel.text = _alliance == null ? "???" : EmpireHandler.Instance.GetAll().Count(e => e.AllianceId == _alliance.Id).ToString();

        // Setup the permissions for the buttons
        _actionButtons.ForEach(b => b.onClick.RemoveAllListeners());
        // Earlier listeners are removed first because rows are refreshed in place and would
        // otherwise pile up duplicate click handlers.
        if (Player.Me.Alliance() == null)
        {
            // For unaffiliated players, have buttons that let you view the profile and
            // apply for membership.
            SetupColorIndicatorForUnaffiliated();

            // Now actually setup the buttons and the actions they represent
            SetupActionsForUnaffiliated(_actionButtons);
        }
        else
        {
            // For alliance members, have buttons that let you view the profile "Profile"
            // and depending on what permissions the player has available, actions for
            // things like diplomacy.
            SetupColorIndicatorForAllianceMember();

            // Now actually setup the buttons and the actions they represent
            SetupActionsForAllianceMember(_actionButtons);
        }
    }

    /// <summary>
    /// Every column code needs a matching case. An unknown code throws, so a style object that
    /// gains a new column fails here until a case is added.
    /// </summary>
    private void SetupRowCells(Style_ListView styleListView)
    {
        // Create the cells for the selected style
        foreach (var col in styleListView.Definitions)
        {
            // Create the cell object
            var cell = Instantiate(col.RowCellPrefab);

            // Reparent the cell and fix the size
            cell.transform.SetParent(CellContainer, false);
            // The row cell prefab must carry a LayoutElement, or this line throws.
            cell.GetComponent<LayoutElement>().preferredWidth = col.Width;

            switch (col.ColumnCode)
            {
                case ColumnCode.Color:
                    _colorSprite = cell.GetComponent<Image>();
                    _colorButton = cell.GetComponent<Button>();
                    // The listener is cleared before it is added, so building the cells again
                    // wires only one handler.
                    _colorButton.onClick.RemoveAllListeners();
                    _colorButton.onClick.AddListener(RequestSetColor);
                    break;
                case ColumnCode.Name:
                    _nameLabel = cell.GetComponentInChildren<TextMeshProUGUI>();
                    break;
                case ColumnCode.PlayerName:
                    _leaderLabel = cell.GetComponentInChildren<TextMeshProUGUI>();
                    break;
                case ColumnCode.Size:
                    _memberCountLabel = cell.GetComponentInChildren<TextMeshProUGUI>();
                    break;

                // Allow for arbitrary numbers of action buttons
                case ColumnCode.Actions:
                    // Every Button under the actions cell becomes a slot, taken in hierarchy
                    // order. Labels and actions are handed out to the slots by index.
                    _actionButtons = cell.GetComponentsInChildren<Button>();
                    break;
                default:
                    throw new NotImplementedException(col.ColumnStringID);
            }
        }
    }

    /// <summary>
    /// Creates the actions and text for the specified buttons
    /// </summary>
    /// <param name="buttons">The array of buttons to use</param>
    private void SetupActionsForUnaffiliated(Button[] buttons)
    {
        // The label list and the action list are filled in step, so index i of one always belongs
        // with index i of the other.
        var stringsToSet = new List<string>();
        var actionsToAssign = new List<IBoxedAction>();

        // View the alliance profile
        stringsToSet.Add("Profile");
        actionsToAssign.Add(new BoxedAction<Alliance>(AlliancePanelPresenter.Instance.Setup, _alliance));

        // Allow other players to apply to the alliance
        if (!_alliance.HasApplied(Player.Me))
        {
            stringsToSet.Add("Apply");
            actionsToAssign.Add(new BoxedAction<Alliance, Player>(AllianceHandler.Instance.Apply, _alliance, Player.Me));
        }

        for (var i = 0; i < buttons.Length; i++)
        {
            // Get the ref to the iterated button
            var button = buttons[i];

            // If we have a string to set for this button, set it and attach the associated action
            if (i < stringsToSet.Count)
            {
                // Setup the string value for the button
                var text = stringsToSet[i];
                var label = button.GetComponentInChildren<TextMeshProUGUI>();
                label.text = text;

                // Attach the action
                var action = actionsToAssign[i];
                // The action is copied into a local before the lambda, so each button keeps its
                // own action and not the last one from the loop.
                button.onClick.AddListener(() => action.Execute());
            }
            else
            // disable any extra buttons that don't have a associated action
            {
                // Spare buttons are only ever hidden here and never shown again, so a slot hidden
                // on one refresh stays hidden even when later refreshes need it.
                button.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Creates the actions and text for the specified buttons
    /// </summary>
    /// <param name="buttons">The array of buttons to use</param>
    private void SetupActionsForAllianceMember(Button[] buttons)
    {
        // The three lists stay in step by index. Profile needs no permission, which is why it is
        // paired with None.
        var stringsToSet = new List<string>();
        var permissionsToUse = new List<AllianceMemberPermission>();
        var actionsToAssign = new List<IBoxedAction>();

        // View the alliance profile
        stringsToSet.Add("Profile");
        permissionsToUse.Add(AllianceMemberPermission.None);
        actionsToAssign.Add(new BoxedAction<Alliance>(AlliancePanelPresenter.Instance.Setup, _alliance));

        // Check to see if these alliances are different
        var me = Player.Me.Alliance();
        var hasDiplomacyPermission = me.HasPlayerPermission(Player.Me, AllianceMemberPermission.SetDiplomaticRelationships);
        // Rivalry buttons are offered only for other alliances, and only when the player may set
        // diplomatic relationships.
        if (hasDiplomacyPermission && _alliance.Id != me.Id)
        {
            // Should this be a "I want to start a rivalry?" Or "I want to stop this rivalry?"
            if (Player.Me.Alliance().GetRelationWith(_alliance) == AllianceRelationType.Neutral)
            {
                // Start rivalry (i.e. flag the selected alliance as possible war target)
                stringsToSet.Add("Start Rivalry");
                permissionsToUse.Add(AllianceMemberPermission.SetDiplomaticRelationships);
                actionsToAssign.Add(new BoxedAction<int, AllianceRelationType>(AllianceHandler.Instance.RequestAddRelation, _alliance.Id, AllianceRelationType.WarTarget));
            }
            else
            {
                // End rivalry (i.e. remove the flag)
                stringsToSet.Add("End Rivalry");
                permissionsToUse.Add(AllianceMemberPermission.SetDiplomaticRelationships);
                actionsToAssign.Add(new BoxedAction<int>(AllianceHandler.Instance.RequestRemoveRelation, _alliance.Id));
            }
        }

        for (var i = 0; i < buttons.Length; i++)
        {
            // Get the ref to the iterated button
            var button = buttons[i];

            // If we have a string to set for this button, set it and attach the associated action
            if (i < stringsToSet.Count && i < permissionsToUse.Count)
            {
                // Setup the string value for the button
                var text = stringsToSet[i];
                var label = button.GetComponentInChildren<TextMeshProUGUI>();
                label.text = text;

                // Grab the permission required to execute this button action
                var permission = permissionsToUse[i];
                // The None check exempts Profile. The permission is tested first, so that call
                // runs for every button, Profile included.
                if (!Player.Me.Alliance().HasPlayerPermission(Player.Me, permission) && permission != AllianceMemberPermission.None)
                {
                    // This player doesn't have the right permissions, skip attaching the action
                    button.interactable = false;
                    // The label stays visible but no action is attached, so the button cannot be
                    // clicked.
                    continue;
                }

                // Attach the action
                var action = actionsToAssign[i];
                button.onClick.AddListener(() => action.Execute());
            }
            else
            // If we don't have any more actions defined, disable the extra buttons
            {
                button.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Makes the colour swatch fully transparent and blocks clicks on it. The player's own alliance
    /// row uses this too.
    /// </summary>
    private void SetupColorIndicatorForUnaffiliated()
    {
        _colorSprite.color = new Color(0f, 0f, 0f, 0f);
        _colorButton.interactable = false;
        return;
    }

    private void SetupColorIndicatorForAllianceMember()
    {
        // We're trying to setup a target alliance color for obj's the player's alliance. This is kinda weird!
        if (_alliance.Id == Player.Me.Alliance().Id)
        {
            SetupColorIndicatorForUnaffiliated();
            return;
        }

        // Get the color for this alliance
        var colorId = Player.Me.Alliance().GetColorOf(_alliance.Id);

        // -1 represents unset, set it to 0 for the bottom row
        if (colorId == -1)
        {
            colorId = 0;
        }

        // Get the actual color from the palette
        var color = SingletonSerializedMonoBehaviour<UIColorHandler>.Instance.PoliticalAllianceColorPalette.Colors[colorId];

        // Set the color of the visual indicator
        _colorSprite.color = color;

        // Check if this player has permissions to change the color
        _colorButton.interactable = Prosper.Player.Me.Alliance().HasPlayerPermission(Prosper.Player.Me, AllianceMemberPermission.SetTargetAllianceColor);
    }

    private void RequestSetColor()
    {
        // Get a ref to a color picker dialog and setup for usage for the colors managed by UIColorHandler
        var picker = SingletonMonoBehaviour<UI_PanelManager>.Instance.Show<GenericColorPickerDialog>();
        var colorArray = SingletonSerializedMonoBehaviour<UIColorHandler>.Instance.PoliticalAllianceColorPalette.Colors;

        // Setup the caption and actions to execute based on the selected color
        picker.Setup(colorArray, string.Format("Select a color for the alliance '{0}'", _alliance.Name), "Confirm", "Cancel", (colorId) =>
        {
            // Change the colorId of the other alliance
            AllianceHandler.Instance.RequestSetTargetAllianceColor(_alliance.Id, colorId);
        });
    }
}
}
