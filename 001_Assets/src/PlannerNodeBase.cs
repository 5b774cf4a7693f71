/*
 * Shared base for planner nodes. It holds references to the line anchors, the status images and
 * the requirement lines that subclasses fill and refresh. Init hides the in and out handle images
 * when they are assigned.
 */
using Assets.Code.Components.Interface;
using Assets.UI_Resources.UI_Scripts;
using Prosper.Entities.Stations;
using Sirenix.OdinInspector;
using DravaRix;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlannerNodeBase : ViewElement
{
    #region Fields

    [Separator("References")]
    public Transform LineIn;
    public Image HandleLineInImage;
    public Transform LineOut;
    public Image HandleLineOutImage;
    public Image TemplateImage;
    public Image StructureImage;
    public Image StatusDisabledImage;
    public Image StatusLockedImage;
    public Image[] StatusReadyForUpgradeImages;
    /// <summary>
    /// Filled by subclasses; outpost nodes replace it with an empty list in Setup.
    /// </summary>
    [HideInEditorMode] public List<PlannerRequirementLine> RequirementLines;
    /// <summary>
    /// Set by subclass Display calls and read when status and tooltips are rebuilt.
    /// </summary>
    protected Station Station;

    #endregion

    #region Methods

    #region Unity Methodes

    public override void Init(AViewElement parent = null)
    {
        base.Init(parent);

        if (HandleLineInImage)
        {
            HandleLineInImage.enabled = false;
        }

        if (HandleLineOutImage)
        {
            HandleLineOutImage.enabled = false;
        }
    }

    #endregion

    #endregion
}
