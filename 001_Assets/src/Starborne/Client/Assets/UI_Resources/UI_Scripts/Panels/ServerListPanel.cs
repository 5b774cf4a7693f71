/*
 * Owns the server list's scene objects. It spawns row prefabs inside the list container and
 * removes them again. CreateServerListItem expects the prefab to carry a ServerListItem component.
 */
using Assets.Code.Components.Interface;
using UnityEngine;
using UnityEngine.UI;

namespace Starborne.Client.Assets.UI_Resources.UI_Scripts.Panels {
    public class ServerListPanel : ViewElementFade {
        public GameObject ServerListItemPrefab;
        public RectTransform ServerListContainer;
        public ScrollRect ServerListScrollRect;
        public Button JoinGameButton;
        public Button JoinGameAsGameMasterButton;

        public ServerListItem CreateServerListItem() {
            var instance = Instantiate(ServerListItemPrefab);
            // Passing false keeps the prefab's local layout values instead of preserving its world
            // position.
            instance.transform.SetParent(ServerListContainer, false);
            return instance.GetComponent<ServerListItem>();
        }

        public void Clear() {
            // Destroys every child of the container; Unity's Destroy takes effect at the end of
            // the frame.
            foreach (Transform t in ServerListContainer) {
                Destroy(t.gameObject);
            }
        }
    }
}
