/*
 * Lays out the help window. CreateNavigationItem places a NavigationItem under the navigation
 * toggle group with the configured font size, and ToggleNavigationContainer shows or hides the
 * navigation list. HelpContent and HelpChapter are plain data holders for the chapters that
 * HelpPanelPresenter displays.
 */
using Assets.Code.Components.Interface;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    public class HelpPanel : ViewElementFade
    {
        public GameObject NavigationItemPrefab;
        public ToggleGroupCustom NavigationGroup;
        public GameObject NavigationContainer;

        public Button PreviousButton;
        public Button NextButton;

        public TextMeshProUGUI ChapterName;
        public TextMeshProUGUI ChapterContent;

        public int NavigationItemFontSize;

        public override void Init(AViewElement parent = null)
        {
            base.Init(parent);

            PanelHeader.SetupHeader("Help");
        }

        public NavigationItem CreateNavigationItem()
        {
            var obj = Instantiate(NavigationItemPrefab);
            // Passing false keeps the prefab's local layout instead of preserving its world
            // position under the new parent.
            obj.transform.SetParent(NavigationGroup.transform, false);
            var item = obj.GetComponent<NavigationItem>();

            // The font size comes from the Inspector value, so every created item matches.
            item.NavigationNameLabel.fontSize = NavigationItemFontSize;

            return item;
        }

        public void ToggleNavigationContainer(bool isActive)
        {
            NavigationContainer.SetActive(isActive);
        }
    }
    public class HelpContent
    {
        public string PanelTitle { get; set; }

        public HelpChapter[] Chapters { get; set; }
    }

    public class HelpChapter
    {
        public HelpChapter(string title, string content)
        {
            Title = title;
            Content = content;
        }

        public string Title { get; set; }
        public string Content { get; set; }
    }
}
