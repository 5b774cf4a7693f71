/*
 * Builds the per-cell button and content UI. CellButtonPanelPresenter picks a content type from
 * the cell and passes it to CellButtonPanel.Show. Show rebuilds one button for each sub-panel
 * listed for that type in ContentReferences. Each button gets a localized label, and its click
 * sends its sub-panel type to the CellContentPanelPresenter singleton. CellContentPanel holds the
 * prefabs and containers that the content panel spawns into, and Clear empties three of those
 * containers.
 */
using System;
using System.Linq;
using Assets.Code.Components.Interface;
using Starborne.Client.Handlers;
using Prosper;
using Prosper.Board;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Assets.UI_Resources.UI_Scripts.Panels {
	/// <summary>
	/// Inspector-edited pairing of a content type with the ordered sub-panels whose buttons appear
	/// for it. Show takes the first entry whose Type matches, so later entries with the same Type
	/// are ignored.
	/// </summary>
	[Serializable]
	public class CellContentSubPanels {
		public CellContentType Type;
		public SubPanelType[]  Panels;
	}

	
	
	/// <summary>
	/// Shows buttons for the subpanels depends on the cell contents
	/// </summary>
	public class CellButtonPanel : ViewElement {

		// e.g. scrollbutton
		[Header("Properties")]
		public GameObject ButtonTemplate;
		public CellContentSubPanels[] ContentReferences;

		/// <summary>
		/// Assigned only in Show. It becomes null just before the exception when no entry matches.
		/// </summary>
		private CellContentSubPanels _currentContent;
		
		public void Show(CellContentType contentType) {
			// remove all buttons except the headmost one
			foreach (Transform t in transform) {
				// The template is a child of this panel and is kept so it can be cloned again.
				// Destroy is deferred to the end of the frame, so removing children while
				// iterating transform does not disturb the loop.
				if (t.gameObject != ButtonTemplate) {
					Destroy(t.gameObject);
				}
			}
		
			_currentContent = ContentReferences.FirstOrDefault(cr => cr.Type == contentType);

			if (_currentContent == null) {
				// By this point the old buttons are already destroyed, so a missing mapping leaves
				// the panel empty.
				throw new NullReferenceException("_currentContent is null for " + contentType);
			}

			foreach (var panelType in _currentContent.Panels) {
				// Clones follow the order of Panels. Passing false to SetParent keeps the prefab's
				// local layout instead of its world position.
				var go = Instantiate(ButtonTemplate);
				go.SetActive(true);
				go.transform.SetParent(transform, false);
			
				// set text and callbacks
				SetSubPanelType(go, panelType);
			}

			// hide the template
			ButtonTemplate.SetActive(false);
		}

		private void SetSubPanelType(GameObject o, SubPanelType subPanelType) {
			var label  = o.GetComponentInChildren<TextMeshProUGUI>();
			var button = o.GetComponent<Button>();
			
			switch (subPanelType) {
				case SubPanelType.Fleets:
					label.text = "menu_fleets".Loc();
					break;
				case SubPanelType.Hangar:
					label.text = "global_garrison".Loc();
					break;
				case SubPanelType.Visitors:
					label.text = "global_visitors".Loc();
					break;
				case SubPanelType.StationDetails:
					label.text = "menu_details".Loc();
					break;
				// Station and outpost details share the same localization key, so both show the
				// same label.
				case SubPanelType.OutpostDetails:
					label.text = "menu_details".Loc();
					break;
				case SubPanelType.Cards:
					label.text = "global_cards".Loc();
					break;
				case SubPanelType.Orders:
					label.text = "menu_orders".Loc();	
					break;
				default:
					// Any enum value without a case here throws, so a new SubPanelType needs its
					// own label before it can be listed.
					throw new ArgumentOutOfRangeException(nameof(subPanelType), subPanelType, null);
			}
			
			// The lambda captures this call's subPanelType, so each clone reports its own type.
			// Each clone gets exactly one listener here.
			button.onClick.AddListener(() => SingletonMonoBehaviour<CellContentPanelPresenter>.Instance.ShowSubPanel(subPanelType));
		}
	}




	public class CellButtonPanelPresenter : Presenter<CellButtonPanel> {

		public void Setup(Cell cell) {
			View.Show(GetCellButtonContentType(cell));
		} 

		public static CellContentType GetCellButtonContentType(Cell cell) {
			// Station is checked first, so a cell reporting both a station and an outpost is
			// treated as Station.
			if(cell.HasStation) {
				return CellContentType.Station;
			}

			if(cell.HasOutpost) {
				return CellContentType.Outpost;
			}

			return CellContentType.NoStructure;
		}
	}

	
	
	
	public class CellContentPanel : ViewElement {

		// button conrol
		[Header("Presenter")]
		public CellContentPanelPresenter Presenter;
		
		// the actual content panel spawns instance of these prefabs
		[Header("Prefabs")]
		public GameObject ActiveStationPanelPrefab;
		public GameObject ActiveOutpostPanelPrefab;
		
		public GameObject ResourcesStationPrefab;
		
		public GameObject SubPanelButtonsPrefab;
		
		public GameObject FleetSelectionPanelPrefab;
		public GameObject GarrisonPanelPrefab;
		
		public GameObject StationInfoPanelPrefab;
		public GameObject OutpostInfoPanelPrefab;
		
		public GameObject StationOrdersPanelPrefab;
		public GameObject VisitingFleetsPanelPrefab;
		public GameObject StationCardsPanelPrefab;
		
		// adds to structure summary container
		[Header("Containers")]
		public RectTransform StructureSummaryContainer;

        public RectTransform StationResourcesContainer;
		
		// button panel container
		public RectTransform SubPanelButtonsContainer;
		public RectTransform SubPanelContainer;		

		/// <summary>
		/// SubPanelButtonsContainer is not emptied here; only the summary, resources and sub-panel
		/// containers are.
		/// </summary>
		public void Clear() {
			foreach(Transform c in StructureSummaryContainer) {
				Destroy(c.gameObject);
			}

            foreach (Transform c in StationResourcesContainer)
            {
                Destroy(c.gameObject);
            }

            foreach (Transform t in SubPanelContainer) {
				Destroy(t.gameObject);
			}
		}
	}
}
