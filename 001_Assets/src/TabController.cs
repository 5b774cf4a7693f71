/*
 * Keeps at most one of a list of panels active, opening panel 0 on Start. DisplayPanel deactivates
 * every panel and then activates the one requested, and TogglePanel closes the open panel when its
 * index is requested again. _prevIndex records the last requested index and is -1 after a toggle
 * closes a panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TabController : MonoBehaviour
{
    public List<Tab>              Tabs;
    public List<GameObject>       Panels;
    public bool                   CloseIfSameIndex;
    
    //Private Members
    private int _prevIndex;
    private ColorBlock _normalColors;
    private ColorBlock _selectedColors;

  //-----------Public Methods---------------------

    public void Start()
    {
        DisplayPanel(0);
    }

    public void CloseAllPanelsAndTabs()
    {
        CloseAllPanels();
    }

    public void CloseAllPanels()
    {
        foreach (GameObject p in Panels)
        {
            p.SetActive(false);
        }
    }

    public void DisplayPanel(int index)
    {
        // Out-of-range indices leave the panels as they are.
        if (index < 0 || index >= Panels.Count)
        {
            //Keep track of last index
            //Needs to happen otherwise the _prevIndex will be stuck at 0
            _prevIndex = index;
            return;
        }

        CloseAllPanels();

        Panels[index].SetActive(true);
        
        _prevIndex = index;
    }

    public void TogglePanel(int index)
    {
        if (index < 0 || index >= Panels.Count)
            return;

        // Requesting the open panel again hides it and resets _prevIndex to -1, so the next toggle
        // of that index opens it again.
        if (_prevIndex == index)
        {
            Panels[index].SetActive(false);
            _prevIndex = -1;
        }
        else
        {
            DisplayPanel(index);
        }

    }

    public void DisplayPanel(int index, bool keepOpen)
    {
        if (index < 0 || index >= Panels.Count)
        {
            _prevIndex = index;
            return;
        }

        DisplayPanel(index);

        if (keepOpen && !Panels[index].activeSelf)
        {
            Panels[index].SetActive(true);
        }
    }
}
