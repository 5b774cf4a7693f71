using Prosper;
using Starborne.Client.Handlers;
using UnityEngine;

/// <summary>A class that keeps the game object active only for admins</summary>
public class ActiveIfAdmin : MonoBehaviour
{
    private void Start()
    {
        PlayerHandler.PlayerInstanceChanged += OnPlayerInstanceChanged;
        // The object stays hidden until the first player change event. The handler still runs
        // while the object is inactive, because it is unsubscribed only in OnDestroy.
        gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        PlayerHandler.PlayerInstanceChanged -= OnPlayerInstanceChanged;
    }

    private void OnPlayerInstanceChanged(Player player)
    {
        var isAdmin = AdminHandler.IsAdmin;
        gameObject.SetActive(isAdmin);
    }
}
