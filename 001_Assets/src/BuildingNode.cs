/*
 * Draws one building in the station planner tree, colored by role and tinted by whether it is
 * built, whether the station can handle it, and whether the next level or the first build is
 * affordable. Setup binds the node to a building module and styles it. UpdateLink then walks down
 * the ChildNode chain: it opens the link to a child only when this node is built and operable, and
 * otherwise locks the link and marks the child as cut off.
 */
using Prosper;
using Prosper.GamePieces.Structures.Buildings;
using Prosper.UI.Builder;
using DravaRix;
using DravaRix.UnityExtensions;
using Starborne.Client;
using Starborne.Commons.Events;
using Starborne.GameRules.Structures;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BuildingNode : MonoBehaviour
{
	[DravaRix.Separator("References")]
	public Image BorderImage;
	public Image StatusImage;
	public Image Background;
	public Image TopLeftIcon;
	public RawImage Icon;
	public Text Name;
	public Text Level;

	[DravaRix.Separator("Graphics")]
	public Gradient BorderColors;
	public Color LockedTransparency;
	public Texture[] Icons;
	public Sprite[] TopLeftIcons;

	[HideInInspector]
	public bool IsUnlocked;
	public bool CanOperateOn;
	public bool IsCutOff;

	[HideInInspector]
	public PlannerNodeLink LinkFrom;
	[HideInInspector]
	public BuildingNode ChildNode;
	public BuildingDetailPopup BuildingPopup;

	public Prosper.Entities.Stations.Station Station { get { return Module.Handler.Station; } }
	public IEnumerable<BuildingRequirement> Requirements { get { return Type.Required; } }

	/// <summary>
	/// False when no module is bound, as well as when the building's level is zero.
	/// </summary>
	public bool IsBuilt { get { return Module != null && building.Level > 0; } }

	public IBuildingModule Module { get; private set; }

	public BuildingDefinition Type
	{
		get { return Module == null ? null : Module.Building.Type; }
	}

	public Building building
	{
		get { return Module == null ? null : Module.Building; }
	}

	[HideInInspector]
	public int TypeId { get { return Module == null ? -1 : Module.Building.TypeId; } }

	public void Setup(bool isCutOff, IBuildingModule module, BuildingDetailPopup popup)
	{
		Module = module;
		BuildingPopup = popup;
		IsCutOff = isCutOff;

		ComputeOperateable();

		Icon.texture = Icons[Type.VisualId];
		// Maps the role onto the gradient as its index divided by the number of roles; for
		// example, role 2 of 5 roles evaluates the gradient at 0.4.
		BorderImage.color = BorderColors.Evaluate((float)Type.Role / EnumHelper.GetValueCount<BuildingRole>());
		TopLeftIcon.sprite = TopLeftIcons[Type.VisualId];

		if (building.Level > 0)
		{
			SetupExisting();
		}
		else
		{
			SetupNonExisting();
		}
	}

	private void ComputeOperateable()
	{
		CanOperateOn = Station != null && Station.CanHandle(TypeId);
	}

	private void SetupExisting()
	{
		// Costs the next level on a copy, so the bound building's level is not changed. A building
		// at max level is never treated as affordable.
		Building upgradedBuilding = new Building(building);
		upgradedBuilding.Level += 1;

		bool hasResourcesForUpgrade = !building.IsMaxLevel && Station.Affords(upgradedBuilding.GetCost());

		Level.gameObject.SetActive(true);
		Level.text = building.Level + "";

		Icon.color = Icon.color.SetAlpha(1f);
		TopLeftIcon.color = TopLeftIcon.color.SetAlpha(1f);

		if (CanOperateOn && hasResourcesForUpgrade)
		{
			StatusImage.color = Color.green;
			BorderImage.color = BorderImage.color.SetAlpha(1f);
		}
		else // not able to operate or not enough resources
		{
			StatusImage.color = Color.yellow;
			BorderImage.color = BorderImage.color.SetAlpha(0.2f);
		}
	}

	public void UpdateLink()
	{
		if (LinkFrom != null && ChildNode != null)
		{
			if (IsBuilt && CanOperateOn)
			{
				LinkFrom.UpdateLink(PlannerNodeLink.NodeLinkType.Open);
				// The child is set up again with isCutOff set to false here, since this node is
				// built and operable, and the walk continues down the chain.
				ChildNode.Setup(!(CanOperateOn && IsBuilt), ChildNode.Module, BuildingPopup);
				ChildNode.UpdateLink();
			}
			else
			{
				LinkFrom.UpdateLink(PlannerNodeLink.NodeLinkType.Locked);
				// The child is marked as cut off, and its own descendants are not visited.
				ChildNode.Setup(!(CanOperateOn && IsBuilt), ChildNode.Module, BuildingPopup);
			}
		}
	}

	public DynamicResource ResourcesToUpgrade
	{
		get
		{
			var building = new Building(this.building);
			// The cost is for the level after any queued construction of this type, plus one.
			building.Level = Station.BuildingHandler.GetLevelAfterConstruction(TypeId) + 1;

			var totalDueForLevel = building.GetCost();

			// Returns the cost minus current resources; for example, a cost of 500 metal with 300
			// in stock gives 200 still needed, and a negative value means there is enough.
			return -(Station.CurrentResources - totalDueForLevel);
		}
	}

	public bool IsMaxLevel { get { return building.IsMaxLevel; } }

	public bool CanAfford
	{
		// Algebraically, current - (-(current - cost)) equals the cost, so this checks whether the
		// station affords that level's cost, leaving deuterium out.
		get { return Station.Affords((Station.CurrentResources - (-ResourcesToUpgrade)).ExceptDeuterium); }
	}

	private void SetupNonExisting()
	{
		bool hasResourcesForUpgrade = Station.Affords(Station.BuildingHandler.GetConstructionCost(TypeId, ConstructionType.Build));

		// The node is always marked unlocked here; icons use the locked tint until the building
		// exists.
		IsUnlocked = true;
		Level.gameObject.SetActive(false);

		Icon.color = LockedTransparency;
		TopLeftIcon.color = LockedTransparency;

		BorderImage.color = BorderImage.color.SetAlpha(0.2f);

		if (CanOperateOn && hasResourcesForUpgrade)
		{
			StatusImage.color = Color.green;
		}
		else
		{
			StatusImage.color = Color.gray;
		}
	}

	public void Select()
	{
	}
}
