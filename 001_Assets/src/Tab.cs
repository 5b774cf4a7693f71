using UnityEngine;

/// <summary>
/// One tab of a TabController; the controller opens the panel at the same index.
/// </summary>
public class Tab : MonoBehaviour
{
}
