/*
 * Requests the news list in Start and again each time SecondsBetweenUpdates elapses, and rebuilds
 * the NewsListItem children from each successful reply. Setup subscribes to the static
 * NewsListReceived event in Awake, before the first request goes out in Start, and unsubscribes in
 * OnDestroy. An empty or missing list hides Root. A non-empty list is drawn by a coroutine after a
 * short delay, newest entry first.
 */
using System.Collections;
using System.Linq;
using Starborne.Client.Assets.Code.WebCore;
using Starborne.WebCore.Common.ResponseModels;
using UnityEngine;

public class NewsPanel : MonoBehaviour
{
    public GameObject NewsListItemPrefab;
    public RectTransform Container;
    public GameObject Root;

    [Range(10, 900)]
    public float SecondsBetweenUpdates;

    private float _secondsSinceLastUpdateRequest;

    private void Awake()
    {
        WebCoreService.NewsListReceived += Setup;
    }

    private void Start()
    {
        Clear();

        // Root stays hidden until a reply with at least one news item arrives.
        Root.SetActive(false);
        _secondsSinceLastUpdateRequest = 0;

        SingletonMonoBehaviour<WebCoreService>.Instance.GetNewsList();
    }

    private void OnDestroy()
    {
        WebCoreService.NewsListReceived -= Setup;
    }

    private void Clear()
    {
        foreach (Transform child in Container.transform)
        {
            Destroy(child.gameObject);
        }
    }

    private void Setup(WebCoreResponse<NewsListResponseModel> response)
    {
        if (response.IsSuccess)
        {
            var newsItems = response.Content.NewsItems;
            if (newsItems == null || newsItems.Length == 0)
            {
                Root.SetActive(false);
            }
            else
            {
                // A coroutine cannot start on an inactive object, so replies that arrive while
                // this object is inactive are dropped; a later request fills the list.
                if (!gameObject.activeSelf)
                {
                    return;
                }

                StartCoroutine(SetupAsync(newsItems));
            }
        }
    }

    private IEnumerator SetupAsync(NewsItemResponseModel[] newsItems)
    {
        yield return new WaitForSeconds(0.1f);
        Root.SetActive(true);
        // Clearing again right before filling makes each reply replace the list instead of adding
        // to it.
        Clear();
        foreach (var item in newsItems.OrderByDescending(x => x.DateCreated))
        {
            var listItem = CreateNewsItem();
            listItem.Setup(item);
        }
    }

    private NewsListItem CreateNewsItem()
    {
        var newsGameobject = Instantiate(NewsListItemPrefab);
        newsGameobject.transform.SetParent(Container, false);
        return newsGameobject.GetComponent<NewsListItem>();
    }

    private void Update()
    {
        _secondsSinceLastUpdateRequest += Time.deltaTime;

        // E.g. with SecondsBetweenUpdates at 60, a request goes out on the first frame after more
        // than 60 s have built up, and the timer then restarts at zero.
        if (_secondsSinceLastUpdateRequest > SecondsBetweenUpdates)
        {
            SingletonMonoBehaviour<WebCoreService>.Instance.GetNewsList();

            _secondsSinceLastUpdateRequest = 0;
        }
    }
}
