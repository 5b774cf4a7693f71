/*
 * Builds a panel's header from a prefab under HeaderLocator, sets its label text, and makes a
 * click on its EventTrigger dismiss the target panel through UI_PanelManager. SetupHeader must run
 * first, because HeaderText and HeaderCloseAction read the header it creates, and SetTargetPanel
 * must be called before any click.
 */
using Assets.UI_Resources.UI_Scripts;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class PanelHeader : MonoBehaviour
{
  public GameObject HeaderPrefab;
  public RectTransform HeaderLocator;

  private GameObject _header;
  private GameObject _targetPanel;
    
  public void SetTargetPanel(GameObject panelObject)
  {
    _targetPanel = panelObject;
  }

  public virtual void SetupHeader(string headerLabelText)
  {
    _header = UI_PrefabImporter.Import(HeaderPrefab, HeaderLocator);

    HeaderText(headerLabelText);

    HeaderCloseAction();
  }

  public void HeaderText(string headerLabelText)
  {
    _header.GetComponentInChildren<TextMeshProUGUI>().text = headerLabelText;
  }

  public void HeaderCloseAction()
  {
    var eventTrigger = _header.GetComponentInChildren<EventTrigger>();

    if (!eventTrigger)
      throw new NullReferenceException();

    var clickEvent = new EventTrigger.Entry { eventID = EventTriggerType.PointerClick };
    clickEvent.callback.AddListener(
      eventData =>
      {
        Close();
      }
    );
    // Each call adds one more click entry to the trigger.
    eventTrigger.triggers.Add(clickEvent);
  }

  private void Close()
  {
    SingletonMonoBehaviour<UI_PanelManager>.Instance.Dismiss(_targetPanel);
  }
}
