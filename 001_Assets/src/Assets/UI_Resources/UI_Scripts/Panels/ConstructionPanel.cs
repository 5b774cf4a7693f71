/*
 * Panel that fades in and out as it is toggled and builds a station planner together with its
 * building-detail popup.
 */
using Assets.Code.Components.Interface;
using Assets.UI_Resources.UI_Scripts.Controls;
using UnityEngine;


namespace Assets.UI_Resources.UI_Scripts.Panels
{
	public class ConstructionPanel : ViewElementFade
	{
		[Header("Construction Panel")]
		public Transform Root;
		public GameObject PlannerPrefab;
		public GameObject BuildingDetailPopupPrefab;

		public override void Init(AViewElement parent = null)
		{
			base.Init(parent);

			// When the panel starts toggled off, it is hidden at once with the same Fade(true)
			// that OnToggle uses for hiding, here with a last argument of 0.
			if (!ToggledOn)
				Fade(true, null, true, 0f);
		}

		public override void OnToggle(bool state)
		{ 
			ToggledOn = state;
			Fade(!state);
		}

		[ContextMenu("Import Planner Prefabs")]
		public StationPlanner GetStationPlanner()
		{
			GameObject plannerGo = UI_PrefabImporter.Import(PlannerPrefab, Root);
			StationPlanner planner = plannerGo.GetComponent<StationPlanner>();

			GameObject buildingDetailGo = UI_PrefabImporter.Import(BuildingDetailPopupPrefab, Root);
			BuildingDetailPopup buildingDetails = buildingDetailGo.GetComponent<BuildingDetailPopup>();

			planner.Layout.DetailPopup = buildingDetails;

			return planner;
		}
	}
}
