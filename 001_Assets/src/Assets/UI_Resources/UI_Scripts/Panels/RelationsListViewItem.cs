/*
 * Displays one row of the alliance relations list: a color swatch that is also a button, the
 * alliance name as a link, and a relation action button. Initialize builds the cells from the
 * style's column definitions and then calls UpdateAlliance. UpdateAlliance reads the color the
 * local player's alliance assigned to this alliance and whether the local player may change it.
 * The action button starts or ends declared relations depending on the current relation. The
 * swatch opens a color picker whose choice is sent to the alliance handler.
 */
using Assets.Code.Components.Interface.Controls.ListView;
using Assets.Code.Components.Interface.ScriptableObjects;
using Starborne.Client;

using Prosper.Entities.Alliances;
using Assets.UI_Resources.UI_Scripts.Text;
using Starborne.Client.Handlers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class RelationsListViewItem : ListViewItem
    {
        #region Private and Protected Fields

        private Image _colorIndicator;
        private Button _colorSetterButton;
        private TextMeshProUGUI _nameLabel;
        private CanvasGroup _group;

        /// <summary>
        /// Set by Initialize and replaced by UpdateAlliance; the relations list finds rows by this
        /// alliance's id.
        /// </summary>
        public Prosper.Entities.Alliances.Alliance Alliance;
        #endregion

        #region Public Fields
        public RectTransform CellContainer;

        #endregion

        #region Public Properties

        public CanvasGroup Group
        {
            get { return _group ?? (_group = GetComponent<CanvasGroup>()); }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The cells must exist before UpdateAlliance writes to the name label, the swatch and the
        /// button.
        /// </summary>
        public void Initialize(Style_ListView styleListView, Prosper.Entities.Alliances.Alliance alliance)
        {
            this.Alliance = alliance;
            SetupRowCells(styleListView);
            UpdateAlliance(alliance);
        }

        public void UpdateAlliance(Prosper.Entities.Alliances.Alliance alliance)
        {
            this.Alliance = alliance;
            UI_TMPLinkHelper.SetAllianceLink(_nameLabel, Alliance.Id);

            var me = Prosper.Player.Me;
            var myAlliance = me.Alliance();
            if (myAlliance != null && Alliance != null)
            {
                // GetColorOf yields a palette index. Both -1 and 0 give a fully transparent
                // swatch, and any other value indexes PoliticalAllianceColorPalette.Colors, so 3
                // picks the fourth color.
                var index = myAlliance.GetColorOf(Alliance.Id);
                if (index == -1 || index == 0)
                {
                    _colorIndicator.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
                } else
                {
                    _colorIndicator.color = SingletonSerializedMonoBehaviour<UIColorHandler>.Instance.PoliticalAllianceColorPalette.Colors[index];
                }
                // The swatch is clickable only with the color permission, and RequestSetColor
                // checks that permission again.
                _colorSetterButton.interactable = myAlliance.HasPlayerPermission(Prosper.Player.Me, AllianceMemberPermission.SetOtherAllianceColor);
            }
            else
            {
                // When the local player has no alliance or the row has no alliance, the swatch is
                // cleared and locked.
                _colorIndicator.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
                _colorSetterButton.interactable = false;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Each definition instantiates its prefab under CellContainer at the configured width.
        /// Color, Name and Actions columns are handled, and any other code throws
        /// NotImplementedException with the column's string id.
        /// </summary>
        private void SetupRowCells(Style_ListView styleListView)
        {
            foreach (var def in styleListView.Definitions)
            {
                var cell = Instantiate(def.RowCellPrefab);
                cell.transform.SetParent(CellContainer, false);
                cell.GetComponent<LayoutElement>().preferredWidth = def.Width;

                switch (def.ColumnCode)
                {
                    case ColumnCode.Color:
                        // The Color cell's prefab must carry both an Image and a Button on its
                        // root.
                        _colorIndicator = cell.GetComponent<Image>();
                        _colorSetterButton = cell.GetComponent<Button>();
                        // Existing listeners are removed first, so RequestSetColor is attached
                        // once per button.
                        _colorSetterButton.onClick.RemoveAllListeners();
                        _colorSetterButton.onClick.AddListener(RequestSetColor);
                        break;
                    case ColumnCode.Name:
                        _nameLabel = cell.GetComponentInChildren<TextMeshProUGUI>();
                        break;
                    case ColumnCode.Actions:
                        var buttons = cell.GetComponentsInChildren<Button>();
                        SetupActions(buttons);
                        break;
                    default:
                        throw new System.NotImplementedException(def.ColumnStringID);
                }
            }
        }

        /// <summary>
        /// Builds exactly one entry from the local alliance's relation with this row's alliance.
        /// DefaultRelations offers requesting declared relations; any other relation offers
        /// removing it.
        /// </summary>
        private void SetupActions(Button[] buttons)
        {
            var buttonNames = new System.Collections.Generic.List<string>();
            var buttonPermissions = new System.Collections.Generic.List<AllianceMemberPermission>();
            var actions = new System.Collections.Generic.List<IBoxedAction>();

            // This only affects the label text: members with relations permission see Start or
            // End, while others see Inactive or a negatively styled Active.
            var meIsAllianceDiplomat = Prosper.Player.Me.Alliance().HasPlayerPermission(Prosper.Player.Me, AllianceMemberPermission.SetOtherAllianceRelations);
            if (Prosper.Player.Me.Alliance().GetRelationWith(Alliance) == AllianceRelationType.DefaultRelations)
            {
                buttonNames.Add(!meIsAllianceDiplomat ? "Inactive" : "Start");
                buttonPermissions.Add(AllianceMemberPermission.SetOtherAllianceRelations);

                // Captures this alliance's id and the DeclaredRelations type for
                // RequestAddRelation.
                actions.Add(new BoxedAction<int, AllianceRelationType>(
                    AllianceHandler.Instance.RequestAddRelation,
                    Alliance.Id,
                    AllianceRelationType.DeclaredRelations
                ));
            } else
            {
                buttonNames.Add(!meIsAllianceDiplomat ? "<style=\"negative\">Active</style>" : "End");
                buttonPermissions.Add(AllianceMemberPermission.SetOtherAllianceRelations);

                actions.Add(new BoxedAction<int>(
                    AllianceHandler.Instance.RequestRemoveRelation,
                    Alliance.Id
                ));
            }

            for (var i = 0; i < buttons.Length; ++i)
            {
                var button = buttons[i];

                // If index is out of bounds of buttonNames, then disable the button.
                if (i >= buttonNames.Count || i >= buttonPermissions.Count)
                {
                    // Every button past the single entry is hidden.
                    button.gameObject.SetActive(false);
                    continue;
                }

                var text = buttonNames[i];
                var permission = buttonPermissions[i];
                var action = actions[i];

                var label = button.GetComponentInChildren<TextMeshProUGUI>();
                // The label is set before the permission check, so a button the player may not use
                // stays visible with its text but is non-interactable and gets no listener.
                label.text = text;
                if (!Prosper.Player.Me.Alliance().HasPlayerPermission(Prosper.Player.Me, permission))
                {
                    button.interactable = false;
                    continue;
                }
                button.onClick.AddListener(delegate { action.Execute(); });
            }
        }

        /// <summary>
        /// Does nothing for players without the color permission.
        /// </summary>
        private void RequestSetColor()
        {
            var me = Prosper.Player.Me;
            var myAlliance = me.Alliance();

            var   meIsAllianceDiplomat = myAlliance.HasPlayerPermission(Prosper.Player.Me, AllianceMemberPermission.SetOtherAllianceColor);

            if (meIsAllianceDiplomat)
            {
                // The dialog receives the palette colors, a prompt naming this alliance, the
                // button texts and a callback. The callback takes the picked palette index and
                // requests that color for this row's alliance id.
                GenericColorPickerDialog dialog = SingletonMonoBehaviour<UI_PanelManager>.Instance.Show<GenericColorPickerDialog>();
                var colors = SingletonSerializedMonoBehaviour<UIColorHandler>.Instance.PoliticalAllianceColorPalette.Colors;
                dialog.Setup(
                    colors,
                    string.Format("Select a color for the alliance '{0}'", Alliance.Name),
                    "Confirm",
                    "Cancel",
                    delegate (int colorId)
                    {
                        AllianceHandler.Instance.RequestSetTargetAllianceColor(Alliance.Id, colorId);
                    },
                    null,
                    true,
                    true
                );
            }
        }

        #endregion
    }
}
