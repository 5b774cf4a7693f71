/*
 * Hosts one loading dialog at a time under Container and passes a boolean result to it through a
 * static event. ShowLoadingDialog clears the old children and subscribers, creates the prefab,
 * opens it and subscribes its OnLoadingCompleted handler; Invoke raises the event. Disabling the
 * component clears both the children and the event.
 */
using System;
using Assets.UI_Resources.UI_Scripts;
using UnityEngine;

public class DialogContainer : MonoBehaviour
{
    /// <summary>
    /// Static, so it is shared by every container; Invoke with no subscribers does nothing.
    /// </summary>
    public static event Action<bool> OnBooleanResult;

    [Header("Dialog Prefabs")]
        public GameObject LoadingPrefab;
    
    public RectTransform Container;

    void OnDisable()
    {
        ClearContainer();

        OnBooleanResult = null;
    }

    public void ShowLoadingDialog(string message, string resultSuccess, string resultFailure)
    {
        // Old dialogs are removed before a new one opens, and their handlers are dropped
        // from the event as well.
        ClearContainer();
        OnBooleanResult = null;

        gameObject.SetActive(true);

        LoadingDialog dialog = InitDialog(LoadingPrefab).GetComponent<LoadingDialog>();

        dialog.Open(message, resultSuccess, resultFailure);
        
        OnBooleanResult += dialog.OnLoadingCompleted;
    }

    private GameObject InitDialog(GameObject prefab)
    {
        GameObject newDialog = Instantiate(prefab);       
        newDialog.name = prefab.name;
        // After parenting, the local position is reset to the prefab's, so the dialog sits at the
        // prefab's offset inside Container.
        newDialog.transform.SetParent(Container.transform);

        newDialog.transform.localPosition = prefab.transform.localPosition; 
        
        return newDialog;
    }

    private void ClearContainer ()
    {
        // Unity destroys these at the end of the frame, so the children are still present until
        // then.
        foreach (Transform child in Container)
        {
            Destroy(child.gameObject);
        }
    }

    public void Invoke(bool successful)
    {
        OnBooleanResult?.Invoke(successful);
    }
}
