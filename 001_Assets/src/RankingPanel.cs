/*
 * Renders the rankings list for the four ranking types, each with its own Style_ListView config
 * chosen by GetConfiguration. A caller clears the list, builds header cells from the config's
 * column definitions, and adds one row per ranking, with optional divider rows. It then calls
 * AnimateRowList, which waits a frame and fades every row in one after another. Header clicks are
 * forwarded to the callback passed to CreateListHeader. The tab toggles, footer paging buttons,
 * loading content and side panel are held here and driven by RankingPanelPresenter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Code.Components.Interface;
using Assets.Code.Components.Interface.Controls.ListView;
using Assets.Code.Components.Interface.ScriptableObjects;
using DG.Tweening;
using DravaRix;
using Starborne.Commons;
using Starborne.Commons.ClientObjects.Rankings;
using Starborne.Commons.Rankings;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(PanelHeader))]
public class RankingPanel : ViewElementFade
{
    [Separator("Ranking Panels")]
    public GameObject Content;

    public GameObject LoadingContent;

    [Header("Tabs")]
    public ToggleGroup ToggleGroup;

    public Toggle PlayerToggle;
    public Toggle AllianceToggle;
    public Toggle WeeklyToggle;
    public Toggle WeeklyAllianceToggle;

    [Header("Content")]
    public ScrollRect ScrollRect;

    public RectTransform HeaderList;
    public RectTransform RowList;

    [Header("Footer")]
    public GameObject ShortcutContainer;

    public Button SummaryButton;
    public Button MyPositionButton;

    public GameObject PageControlContainer;
    public TextMeshProUGUI PageNumberLabel;
    public Button PreviousPageButton;
    public Button NextPageButton;

    [Header("Configs")]
    public Style_ListView ConfigPlayers;
    public Style_ListView ConfigAlliance;
    public Style_ListView ConfigWeekly;
    public Style_ListView ConfigWeeklyAlliance;

    public GameObject DividerItemPrefab;

    [Header("Animation")]
    public float RowFadeDelay;
    public float RowFadeDuration;

    [Header("Side panel")]
    public GameObject SidePanelRoot;
    public TextMeshProUGUI SidePanelContent;

    public override void Init(AViewElement parent = null)
    {
        base.Init(parent);
        PanelHeader.SetupHeader("Rankings");
    }

    public void ClearList()
    {
        // Resetting the scrollbar to 1 keeps a newly built list from opening at the old scroll
        // position.
        ScrollRect.verticalScrollbar.value = 1;

        ClearChilds(HeaderList);
        ClearChilds(RowList);
    }

    public void ClearChilds(RectTransform parent)
    {
        foreach (RectTransform item in parent)
        {
            Destroy(item.gameObject);
        }
    }

    public void CreateListHeader(RankingType type, Action<ColumnCode, bool> onColumnClicked)
    {
        CreateListHeader(HeaderList, GetConfiguration(type), onColumnClicked);
    }

    public void CreateListHeader(RectTransform headerGroup, Style_ListView style, Action<ColumnCode, bool> onColumnClick)
    {
        // This creates one cell per column definition, in definition order, and each cell reports
        // clicks to onColumnClick together with its ColumnCode. ClearList destroys the cells along
        // with the handlers attached to them.
        GameObject item = style.ColumnCellPrefab;
        foreach (ColumnDefinition column in style.Definitions)
        {
            GameObject columnItem = Instantiate(item);
            columnItem.transform.SetParent(headerGroup, false);
            ListViewColumn columnCell = columnItem.GetComponent<ListViewColumn>();
            columnCell.ColumnClicked += onColumnClick;
            columnCell.Setup(column.ColumnCode, column.ColumnStringID, column.Width, column.ColumnTooltip);
        }
    }

    public void CreateRowItem(RankingType type, ARanking ranking)
    {
        Style_ListView style = GetConfiguration(type);
        GameObject listViewItem = Instantiate(style.ListViewItem);
        listViewItem.transform.SetParent(RowList, false);
        // The instance is named after the ranking id, so each row can be told apart in the
        // hierarchy.
        listViewItem.name = ranking.Id + " (clone)";
        Assets.Code.Components.Interface.Windows.StationManagement.RankingsListViewItem listItem = listViewItem.GetComponent<Assets.Code.Components.Interface.Windows.StationManagement.RankingsListViewItem>();
        listItem.Initialize(type, style, ranking);
        // The first Button found in the row's children is hidden, so ranking rows offer no button
        // here.
        Button itemButton = listItem.GetComponentInChildren<Button>();
        itemButton.gameObject.SetActive(false);
    }

    private Style_ListView GetConfiguration(RankingType type)
    {
        switch (type)
        {
            // INVALID_TYPE and any unlisted value throw ArgumentOutOfRangeException, so callers
            // must pass one of the four real types.
            case RankingType.PLAYER_TOTAL:
                return ConfigPlayers;
            case RankingType.ALLIANCE_TOTAL:
                return ConfigAlliance;
            case RankingType.PLAYER_WEEKLY:
                return ConfigWeekly;
            case RankingType.ALLIANCE_WEEKLY:
                return ConfigWeeklyAlliance;
            case RankingType.INVALID_TYPE:
            default:
                throw new ArgumentOutOfRangeException("type", type, "RankingType is unknown");
        }
    }

    public void CreateDividerItem()
    {
        GameObject divider = Instantiate(DividerItemPrefab);
        divider.transform.SetParent(RowList, false);
        CanvasGroup item = divider.GetComponent<CanvasGroup>();
        // The divider starts invisible so that it fades in together with the rows in
        // AnimateRowList.
        item.alpha = 0f;
    }

    public void AnimateRowList()
    {
        // Stopping any pending AnimateRowListDelayed keeps two quick calls from starting two fade
        // passes. Fade tweens that are already running are not stopped by this.
        StopAllCoroutines();
        StartCoroutine(AnimateRowListDelayed());
    }

    private IEnumerator AnimateRowListDelayed()
    {
        // Waiting one frame lets rows destroyed by ClearList leave RowList first, since Unity's
        // Destroy is deferred to the end of the frame.
        yield return null;
        int i = 0;

        foreach (RectTransform item in RowList)
        {
            // Every RowList child must carry a CanvasGroup. Delays are staggered by position: with
            // a RowFadeDelay of 0.05, the third child (i = 2) starts fading after 0.1 s.
            CanvasGroup group = item.GetComponent<CanvasGroup>();
            group.DOFade(1, RowFadeDuration).SetDelay(RowFadeDelay * i);
            i++;
        }
    }
}
