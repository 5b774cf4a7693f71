using GameServerStandIn;
using Prosper;
using Starborne.Client.Handlers;
using Starborne.Commons.Networking;
using Xunit;

namespace Tests.Client
{
	/// <summary>
	/// A station upgraded from the station panel, up to the top level of the shipped station
	/// rules, answered by the game-server stand-in and applied by the client's station handler.
	/// </summary>
	[Collection("Engine")]
	public class StationUpgradeTests
	{
		[Fact]
		public void TheCapitalIsUpgradedUpToTheRulesTopLevelAndNoFurther()
		{
			using (var game = new GameServerFixture())
			{
				var capital = StationHandler.Instance.GetStation(World.StationId);
				var levels = new int[3];
				for (var i = 0; i < levels.Length; i++)
				{
					// As ActiveStationPanelPresenter.UpgradeStation sends it.
					NetworkRelay.SendOperation(OperationCode.UpgradeStation, new ParameterPair(ParameterCode.StationId, capital.Id));
					game.Frames();
					levels[i] = capital.Level;
				}

				// From level 1 to the shipped top level 3; the third upgrade is refused.
				Assert.Equal(new[] { 2, 3, 3 }, levels);
				Assert.Equal(3, game.World.LevelOf(World.StationId));
			}
		}
	}
}
