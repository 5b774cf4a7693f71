/*
 * Lets an admin type amounts into input fields and turn them into server requests that add
 * resources, expansion points, prestige, covert operatives and garrison units. Produce parses
 * every field into the private counters, then calls one sender for each group whose value is
 * non-zero. The resource and garrison senders target the station in the currently selected map
 * cell. Response listeners are registered in OnEnable and removed in OnDisable. A response with
 * return code 0 resets every field.
 */
namespace Starborne.Client.Assets.Code.Systems.UI
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Client.Assets.Code.Components.Network;
    using global::Assets.Code.Components.Interface;
    using Commons.Entities;
    using Commons.Networking;
    using ExitGames.Client.Photon;
    using Prosper;
    using Prosper.Localization;
    using Prosper.UI;
    using DravaRix;
    using DravaRix.UnityExtensions;
    using Sirenix.OdinInspector;
    using TMPro;
    using UI;
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(PanelHeader))]
    public class AdminPanel : ViewElementFade
    {
        [Header("Resources")]
        public InputField			MetalCount;
		public InputField			GasCount;
		public InputField			CrystalCount;
        public InputField			ExpansionPointCount;

		[Header("Other")]
        public TMP_Dropdown			UnitType;
		public InputField			UnitCount;
		public InputField			PrestigeCount;
        public InputField			CovertOpCount;


        private int _metal;
		private int _gas;
		private int _crystal;
        private int _expansionPoints;
        private int _prestige;
		private int _units;
        private int _operativeAmount;
        /// <summary>
        /// Maps a dropdown option index to the unit type shown at that index. It is rebuilt on each
        /// enable.
        /// </summary>
        private Dictionary<int, UnitType> _typeOptions = new Dictionary<int, UnitType>();

		public override void OnEnable()
		{
			base.OnEnable();
			_typeOptions.Clear();
			// Distinct collapses enum names that share a value, so the IndexOf lookup below gives
			// each type a unique position.
			var unitTypes = Enum.GetValues(typeof(UnitType))
				.Cast<UnitType>()
				.Distinct()
				.Where(x => x != Prosper.UnitType.None)
				.Where(x => x != Prosper.UnitType.StationLowTower)
				.Where(x => x != Prosper.UnitType.StationHighTower)
				.Where(x => x != Prosper.UnitType.StationCrystalTower)
				.Where(x => x != Prosper.UnitType.StationLowTower)
				.ToList();

			// The key is the type's position in the filtered list. If three types remain, they get
			// keys 0, 1 and 2, so the dropdown's selected index can be looked up directly in
			// ModifyGarrison.
			_typeOptions = unitTypes.ToDictionary(x => unitTypes.IndexOf(x), x => x);

            // The options are cleared first so that re-enabling the panel does not append a second
            // copy of the list.
            UnitType.ClearOptions();
            UnitType.AddOptions(_typeOptions.Values.Select(x => Localize.ShipClass(x).ClassName).ToList());
            // The same method groups are passed to RemoveListener in OnDisable, so the delegates
            // compare equal and are detached.
            NetworkRelay.AddListener(OperationCode.CreateResources, OnCreateResourcesResponse);
            NetworkRelay.AddListener(OperationCode.DepositExpansionPoints, OnDepositExpansionPointsResponse);
			NetworkRelay.AddListener(OperationCode.DepositPrestige, OnDepositPrestigeResponse);
			NetworkRelay.AddListener(OperationCode.CovertOpDeposit, OnCovertOpsAdded);
        }

		public override void OnDisable()
		{
			base.OnDisable();
			NetworkRelay.RemoveListener(OperationCode.CreateResources, OnCreateResourcesResponse);
			NetworkRelay.RemoveListener(OperationCode.DepositExpansionPoints, OnDepositExpansionPointsResponse);
			NetworkRelay.RemoveListener(OperationCode.DepositPrestige, OnDepositPrestigeResponse);
			NetworkRelay.RemoveListener(OperationCode.CovertOpDeposit, OnCovertOpsAdded);
        }

		public override void Init(AViewElement parent = null)
		{
			base.Init(parent);
            this.PanelHeader.SetupHeader("Admin Tools");
            ResetFields();
		}

		/// <summary>
		/// Runs after invalid input and after each successful response. Setting the dropdown value
		/// to 0 selects the first unit type.
		/// </summary>
		public void ResetFields()
		{
			MetalCount.text = "0";
			GasCount.text = "0";
			CrystalCount.text = "0";
			ExpansionPointCount.text = "0";
            UnitType.value = 0;
			UnitCount.text = "0";
			PrestigeCount.text = "0";
            CovertOpCount.text = "0";
		}

		/// <summary>
		/// Every field is parsed before anything is sent. If even one field fails to parse, all
		/// fields are reset and no request goes out. For example, Metal "50" with Gas "abc" sends
		/// nothing. Because each group sends its own request and each success resets all fields,
		/// several requests can come from one press.
		/// </summary>
		public void Produce()
		{
			var valid = true;

			if (!int.TryParse(MetalCount.text, out _metal))
			{
				valid = false;
			}
			if (!int.TryParse(GasCount.text, out _gas))
			{
				valid = false;
			}
			if (!int.TryParse(CrystalCount.text, out _crystal))
			{
				valid = false;
			}
			if (!int.TryParse(ExpansionPointCount.text, out _expansionPoints))
			{
				valid = false;
			}
			if (!int.TryParse(PrestigeCount.text, out _prestige))
			{
				valid = false;
			}
			if (!int.TryParse(UnitCount.text, out _units))
			{
				valid = false;
			}
			if (!int.TryParse(CovertOpCount.text, out _operativeAmount))
			{
				valid = false;
			}

			if (!valid)
			{
				ResetFields();
			}
			else
			{
				// One CreateResources request carries all three amounts. A single non-zero amount
				// is enough to send it, and the zero amounts are included.
				if (_metal != 0 || _gas != 0 || _crystal != 0)
				{
					ProduceResources();
				}
				if (_expansionPoints != 0)
				{
					ModifyExpansionPoints();
				}
				if (_prestige != 0)
				{
					ModifyPrestige();
				}
				if (_units != 0)
				{
					ModifyGarrison();
				}
				if (_operativeAmount != 0)
				{
					ModifyCovertOps();
				}
			}
		}

		private void ProduceResources()
		{
			// If the selected cell has no station, the method returns without sending anything or
			// giving feedback.
			var station = CellSelector.SelectedCell.Station;
			if (station == null)
				return;

			var parameters = new[]
			{
				new ParameterPair(ParameterCode.StationId, station.Id),
				new ParameterPair(ParameterCode.Resources, new DynamicResource(0, _metal, _gas, _crystal))
			};

			NetworkRelay.SendOperation(OperationCode.CreateResources, parameters);
		}

		/// <summary>
		/// Only return code 0 counts as success. Any other code is logged and leaves the fields as
		/// entered so they can be edited and sent again.
		/// </summary>
		private void OnCreateResourcesResponse(OperationResponse response)
		{
			if (response.ReturnCode == 0)
			{
				ResetFields();
			}
			else
			{
				Debug.Log("Admin request to create resources failed");
			}
		}

		private void ModifyExpansionPoints()
		{
			// The request carries only the amount, but it is sent only while the local player has
			// an empire.
			var empire = PlayerManager.Me.Empire;
			if(empire == null)
				return;

            var parameters = new[]
			{
				new ParameterPair(ParameterCode.ExpansionPoints, _expansionPoints)
			};

            NetworkRelay.SendOperation(OperationCode.DepositExpansionPoints, parameters);

        }

        private void OnDepositExpansionPointsResponse(OperationResponse response)
        {
            if (response.ReturnCode == 0)
            {
                ResetFields();
            }
            else
            {
                Debug.Log("Admin request to deposit expansion points failed");
            }
        }

		private void ModifyPrestige()
		{
			if(PlayerManager.Me.IsAdmin == true)
				return;
			
			var parameters = new[]
			{
				new ParameterPair(ParameterCode.Prestige, _prestige)
			};

			NetworkRelay.SendOperation(OperationCode.DepositPrestige, parameters);

		}

		private void OnDepositPrestigeResponse(OperationResponse response)
		{
			if (response.ReturnCode == 0)
			{
				ResetFields();
			}
			else
			{
				Debug.Log("Admin request to deposit prestige failed");
			}
		}

		private void ModifyCovertOps()
		{
			if(PlayerManager.Me.IsAdmin == true)
				return;

			var parameters = new[]
			{
				new ParameterPair(ParameterCode.CovertOpAdjustment, _operativeAmount)
			};

            NetworkRelay.SendOperation(OperationCode.CovertOpDeposit, parameters);
		}

		private void OnCovertOpsAdded(OperationResponse response)
		{
			if (response.ReturnCode == 0)
			{
				ResetFields();
			}
			else
			{
				Debug.Log("Admin request to add covert operatives failed");
			}
		}

		private void ModifyGarrison()
		{
			var station = CellSelector.SelectedCell.Station;
			if (station == null)
				return;
			
			// The dropdown's current index is used as the key from the table built in OnEnable.
			var unitType = _typeOptions[UnitType.value];

			var parameters = new[]
			{
				new ParameterPair(ParameterCode.StationId, station.Id),
				new ParameterPair(ParameterCode.UnitType, unitType),
				new ParameterPair(ParameterCode.DeploymentCount, _units)
			};

			NetworkRelay.SendOperation(OperationCode.AcquireUnit, parameters);
		}
    }
}
