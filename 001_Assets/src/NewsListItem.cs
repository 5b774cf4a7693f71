/*
 * Builds one rich-text block for a news entry: an enlarged bold title, a smaller creation date,
 * then the body with its anchors rewritten by UI_LinkController and tinted semi-transparent white.
 */
using Assets.UI_Resources.UI_Scripts.Handlers;
using Starborne.WebCore.Common.ResponseModels;
using TMPro;
using UnityEngine;

public class NewsListItem : MonoBehaviour
{
    public TextMeshProUGUI Content;

    public void Setup(NewsItemResponseModel item)
    {
        var content = string.Format("<b><size=+2>{0}</size></b>\n", item.Title);
        content += string.Format("<size=-2>{0}</size>\n\n", item.DateCreated);
        var contentText = UI_LinkController.ReplaceAnchorsAsUrl(item.Content);
        content += string.Format("<color=#FFFFFF88>{0}</color>", contentText);
        Content.text = content;
    }
}
