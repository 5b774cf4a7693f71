using UnityEngine;

[RequireComponent(typeof(TMPro.TextMeshProUGUI))]
public class RefreshLabel : MonoBehaviour {

    private TMPro.TextMeshProUGUI _label;

    private void OnEnable()
    {
        _label = GetComponent<TMPro.TextMeshProUGUI>();

        // Subscribes on every enable; the matching unsubscribe happens in OnDisable.
        SingletonSerializedMonoBehaviour<Assets.Code.Components.Interface.DisplayStateManager>.Instance.DisplayStateChanged += OnStateChanged;
    }

    private void OnDisable()
    {
        // The manager may already be gone when the scene unloads.
        if (SingletonSerializedMonoBehaviour<Assets.Code.Components.Interface.DisplayStateManager>.Instance)
            SingletonSerializedMonoBehaviour<Assets.Code.Components.Interface.DisplayStateManager>.Instance.DisplayStateChanged -= OnStateChanged;
    }

    public void OnStateChanged(Assets.Code.Components.Interface.DisplayLayerType layer, Assets.Code.Components.Interface.DisplayModeType mode)
    {
        var txt = _label.text;

        _label.text = txt;
    }

}
