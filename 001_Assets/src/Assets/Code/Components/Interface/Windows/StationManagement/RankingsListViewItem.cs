/*
 * Builds one row of a rankings table. It creates the row's cells from the column definitions of a
 * Style_ListView, then fills the text labels and avatar image inside them from an ARanking entry.
 * Initialize picks a fill method by RankingType. Every fill method first calls SetupRowCells,
 * which sets the label fields that the fill method then writes. Empire rows look up the empire and
 * its alliance through the managers and load the ruler's avatar through a callback; alliance rows
 * look up only the alliance. Each fill method ends by setting the row's CanvasGroup alpha to 0, so
 * the row is invisible when it is done.
 */
using Assets.Code.Components.Interface.Controls.ListView;
using Assets.Code.Components.Interface.ScriptableObjects;
using Assets.UI_Resources.UI_Scripts.Handlers;
using Prosper;
using Prosper.Entities.Alliances;
using Prosper.Entities.Empires;
using Starborne.Commons.ClientObjects.Rankings;
using Starborne.Commons.Rankings;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Prosper.Managers;
namespace Assets.Code.Components.Interface.Windows.StationManagement
{
    /// <summary>
    /// Handles creation and logic for the RankingsListViewItem prefab
    /// </summary>
    public class RankingsListViewItem : ListViewItem
    {
        /// <summary>
        /// Parent for the cells that SetupRowCells creates; cells are added in the order of the
        /// style's column definitions.
        /// </summary>
        [Header("Rankings List View Item")]
        public RectTransform CellContainer;

        /// <summary>
        /// These label and image fields stay null until SetupRowCells meets a column with the
        /// matching ColumnCode, so the style must define a column for every field the chosen fill
        /// method writes.
        /// </summary>
        private TextMeshProUGUI _rankLabel;
        private TextMeshProUGUI _nameLabel;
        private TextMeshProUGUI _allianceLabel;
        private TextMeshProUGUI _claimLabel;
        private TextMeshProUGUI _missionLabel;
        private TextMeshProUGUI _lootLabel;
        private TextMeshProUGUI _pointLabel;
        private TextMeshProUGUI _strategicPointLabel;
        private TextMeshProUGUI _attackLabel;
        private TextMeshProUGUI _defenseLabel;

        private Image _avatarImage;

        private CanvasGroup _group;
        public CanvasGroup Group
        {
            // Looks up the CanvasGroup on first access and keeps it in _group for later calls.
            get { return _group ?? (_group = GetComponent<CanvasGroup>()); }
        }

        public void Initialize(RankingType rankingType, Style_ListView styleListView, ARanking ranking)
        {
            // Total_Empires and Weekly_Empires read ranking.Id as an empire id, and the two
            // alliance types read it as an alliance id; any other RankingType throws
            // ArgumentOutOfRangeException before any cell is built.
            switch (rankingType)
            {
                case RankingType.Total_Empires:
                    InitializeForTotalEmpires(styleListView, ranking);
                    break;
				case RankingType.Total_Alliances:
					InitializeForTotalAlliances(styleListView, ranking);
					break;
                case RankingType.Weekly_Empires:
                    InitializeForEmpiresWeekly(styleListView, ranking);
                    break;
                case RankingType.Weekly_Alliances:
                    InitializeForWeeklyAlliances(styleListView, ranking);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("rankingType", rankingType, "Unexpected value for RankingType");
            }
        }

        public void InitializeForTotalEmpires(Style_ListView styleListView, ARanking ranking)
        {
            SetupRowCells(styleListView);

			// ranking.Id is taken as an empire id here, and the alliance is then found from the
			// empire's AllianceId.
			Empire aEmpire = EmpireManager.Get(ranking.Id);
			Alliance aAlliance = AllianceManager.GetAlliance(aEmpire.AllianceId);

            // The generic avatar is set first; the callback passed to GetAvatarSprite overwrites
            // it with the sprite for the ruler's AvatarImageId when it is invoked, and the hover
            // tooltip is bound to the empire itself.
            _avatarImage.sprite = SingletonSerializedMonoBehaviour<UIImageHandler>.Instance.GenericAvatarSprite;
            _avatarImage.GetComponent<HoverTooltipAvatar>().Empire = aEmpire;
            SingletonSerializedMonoBehaviour<UIImageHandler>.Instance.GetAvatarSprite(aEmpire.Player.AvatarImageId,
                (sprite) =>
                {
                    _avatarImage.sprite = sprite;
                }
            );
			// An empire with no alliance, where GetAlliance returns null, shows "-" here.
			_allianceLabel.text = (aAlliance != null) ? aAlliance.Name : "-";

            _rankLabel.text = ranking.Rank.ToString();
            _nameLabel.text = aEmpire.Ruler.Name;

			_claimLabel.text = ranking.ValuesByCategory[RankingCategory.Claims].ToString();
            
			// These writes replace the plain ruler name, alliance name and claim count set above,
			// so the row ends up showing the link-formatted profile strings from
			// UI_LinkFormatHelper.
			_nameLabel.text = Assets.UI_Resources.UI_Scripts.Handlers.UI_LinkFormatHelper.GetPlayerProfileString(aEmpire.Ruler.Name);
			_allianceLabel.text = (aAlliance != null) ? Assets.UI_Resources.UI_Scripts.Handlers.UI_LinkFormatHelper.GetAllianceProfileString(aAlliance.Id) : "-";
            _claimLabel.text = ranking.ValuesByCategory[RankingCategory.Claims].ToString();
            _missionLabel.text = ranking.ValuesByCategory[RankingCategory.Missions].ToString();
            _lootLabel.text = ranking.ValuesByCategory[RankingCategory.Loots].ToString();
            _pointLabel.text = ranking.ValuesByCategory[RankingCategory.Points].ToString();
            // Zero alpha hides the finished row, and it stays invisible until other code raises
            // Group.alpha.
            Group.alpha = 0;
        }
        public void InitializeForTotalAlliances(Style_ListView styleListView, ARanking ranking)
        {
            SetupRowCells(styleListView);

            // ranking.Id is an alliance id here; an alliance the manager cannot find shows "???"
            // as the name, and the numbers still come from the ranking.
            Alliance aAlliance = AllianceManager.GetAlliance(ranking.Id);

            _rankLabel.text = ranking.Rank.ToString();
            _nameLabel.text = aAlliance != null ? Assets.UI_Resources.UI_Scripts.Handlers.UI_LinkFormatHelper.GetAllianceProfileString(aAlliance.Id) : "???";
            _claimLabel.text = ranking.ValuesByCategory[RankingCategory.Claims].ToString();
            _pointLabel.text = ranking.ValuesByCategory[RankingCategory.Points].ToString();
            // The Pmis category fills the strategic points column.
            _strategicPointLabel.text = ranking.ValuesByCategory[RankingCategory.Pmis].ToString();
            Group.alpha = 0;
        }

        public void InitializeForEmpiresWeekly(Style_ListView styleListView, ARanking ranking)
        {
            SetupRowCells(styleListView);

			// The weekly empire row goes through the ruler Player: the alliance comes from
			// aPlayer.Alliance() and the avatar tooltip from aPlayer.Empire.
			Player aPlayer = EmpireManager.Get(ranking.Id).Ruler;
			Alliance aAlliance = aPlayer.Alliance();

            _avatarImage.sprite = SingletonSerializedMonoBehaviour<UIImageHandler>.Instance.GenericAvatarSprite;
            _avatarImage.GetComponent<HoverTooltipAvatar>().Empire = aPlayer.Empire;
            SingletonSerializedMonoBehaviour<UIImageHandler>.Instance.GetAvatarSprite(aPlayer.AvatarImageId,
                (sprite) =>
                {
                    _avatarImage.sprite = sprite;
                }
            );

            _rankLabel.text = ranking.Rank.ToString();
            _nameLabel.text = Assets.UI_Resources.UI_Scripts.Handlers.UI_LinkFormatHelper.GetPlayerProfileString(aPlayer.Name);
            _allianceLabel.text = (aAlliance != null) ? Assets.UI_Resources.UI_Scripts.Handlers.UI_LinkFormatHelper.GetAllianceProfileString(aAlliance.Id) : "-";
            _lootLabel.text = ranking.ValuesByCategory[RankingCategory.Loots].ToString();
            _missionLabel.text = ranking.ValuesByCategory[RankingCategory.Missions].ToString();
            // The Wars and Defenses categories fill the attack and defense columns.
            _attackLabel.text = ranking.ValuesByCategory[RankingCategory.Wars].ToString();
            _defenseLabel.text = ranking.ValuesByCategory[RankingCategory.Defenses].ToString();
			Group.alpha = 0;
        }
        /// <summary>
        /// Fills a row for the weekly alliance ranking. Like the total version, a missing
        /// alliance shows "???" rather than throwing.
        /// </summary>
        public void InitializeForWeeklyAlliances(Style_ListView styleListView, ARanking ranking)
        {
            SetupRowCells(styleListView);

			Alliance aAlliance = AllianceManager.GetAlliance(ranking.Id);

            _rankLabel.text = ranking.Rank.ToString();
			_nameLabel.text = aAlliance != null ? Assets.UI_Resources.UI_Scripts.Handlers.UI_LinkFormatHelper.GetAllianceProfileString(aAlliance.Id) : "???";
            _claimLabel.text = ranking.ValuesByCategory[RankingCategory.Claims].ToString();
            _pointLabel.text = ranking.ValuesByCategory[RankingCategory.Points].ToString();
            _strategicPointLabel.text = ranking.ValuesByCategory[RankingCategory.Pmis].ToString();
            Group.alpha = 0;
        }

        /// <summary>
        /// Creates one cell per column definition, in Definitions order, under CellContainer, and
        /// keeps a reference to the label or image inside each one. Each call adds another full set
        /// of cells; nothing here removes cells from earlier calls.
        /// </summary>
        private void SetupRowCells(Style_ListView styleListView)
        {
            foreach (var columnDefinition in styleListView.Definitions)
            {
                var clone = Instantiate(columnDefinition.RowCellPrefab);
                // SetParent with worldPositionStays false keeps the prefab's local transform, so
                // the cell is placed by CellContainer rather than by its world position.
                clone.transform.SetParent(CellContainer, false);
                // Each row cell prefab needs a LayoutElement on its root, whose preferred width is
                // set to the column's Width.
                clone.GetComponent<LayoutElement>().preferredWidth = columnDefinition.Width;

                switch (columnDefinition.ColumnCode)
                {
                    case ColumnCode.Rank: _rankLabel = clone.GetComponentInChildren<TextMeshProUGUI>(); break;
                    case ColumnCode.Alliance: _allianceLabel = clone.GetComponentInChildren<TextMeshProUGUI>(); break;
                    case ColumnCode.Claim: _claimLabel = clone.GetComponentInChildren<TextMeshProUGUI>(); break;
                    case ColumnCode.Mission: _missionLabel = clone.GetComponentInChildren<TextMeshProUGUI>(); break;
                    case ColumnCode.Loot: _lootLabel = clone.GetComponentInChildren<TextMeshProUGUI>(); break;
                    case ColumnCode.Points: _pointLabel = clone.GetComponentInChildren<TextMeshProUGUI>(); break;
                    case ColumnCode.StrategicPoints: _strategicPointLabel = clone.GetComponentInChildren<TextMeshProUGUI>(); break;
                    case ColumnCode.Attack: _attackLabel = clone.GetComponentInChildren<TextMeshProUGUI>(); break;
                    case ColumnCode.Defense: _defenseLabel = clone.GetComponentInChildren<TextMeshProUGUI>(); break;
                    case ColumnCode.Name: _nameLabel = clone.GetComponentInChildren<TextMeshProUGUI>(); break;
                    // The avatar column is the only one that takes an Image; every other code
                    // takes the first TextMeshProUGUI found in the cell.
                    case ColumnCode.Avatar: _avatarImage = clone.GetComponentInChildren<Image>(); break;

                    // A ColumnCode with no case here throws NotImplementedException, so a new
                    // column type needs a case and a field before a style can use it.
                    default: throw new NotImplementedException();
                }
            }
        }
    }
}
