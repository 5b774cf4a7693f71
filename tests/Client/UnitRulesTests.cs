using System.Linq;
using GameServerStandIn;
using Prosper;
using Starborne.Client.Handlers;
using Starborne.Commons.Networking;
using Starborne.GameRules.Units;
using Xunit;

namespace Tests.Client
{
	/// <summary>
	/// The shipped unit rules as the client's jobs read them, loaded as the join loads them.
	/// </summary>
	[Collection("Engine")]
	public class UnitRulesTests
	{
		[Fact]
		public void AFleetCreatedAtTheCapitalAddsItsShipsUpkeepToTheCapitals()
		{
			using (var game = new GameServerFixture())
			{
				var capital = StationHandler.Instance.GetStation(World.StationId);
				capital.UpdateUpkeep();
				var before = capital.Upkeep;

				// As CreateFleetDialog sends it, from the ships docked at the capital.
				game.World.Garrison[UnitType.LightAssault] = 10;
				NetworkRelay.SendOperation(OperationCode.CreateFleet,
					new ParameterPair(ParameterCode.StationId, World.StationId),
					new ParameterPair(ParameterCode.UnitType, (byte)UnitType.LightAssault),
					new ParameterPair(ParameterCode.FleetName, "Upkept Fleet"),
					new ParameterPair(ParameterCode.UnitCount, 10));
				game.Frames();

				// Ten ships at their unit's upkeep, and the capital pays the fleet's upkeep with the
				// penalty of a fleet docked on it.
				var fleet = FleetHandler.Instance.GetAll().Single(f => f.Name == "Upkept Fleet");
				Assert.Equal(10 * UnitRules.GetDefinition(UnitType.LightAssault)[Attrib.COST_UPKEEP], fleet.UpkeepWithoutPenalty);
				Assert.Equal(before + fleet.Upkeep, capital.Upkeep);
			}
		}
	}
}
