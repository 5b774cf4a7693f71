/*
 * Checks the unit type extensions: capitals split by role into offense and defense fleets, a
 * dreadnought is heavy, a scout is not a capital, and probes are recon with undefined size.
 */
using Prosper;
using Starborne.GameRules.Units;
using Xunit;

namespace Tests.Library
{
	public class UnitTypeTests
	{
		[Fact]
		public void CapitalsSplitIntoOffenseAndDefenseAndProbesHaveNoSize()
		{
			Assert.True(UnitType.Carrier.IsCapital());
			Assert.Equal(UnitRole.OffenseFleets, UnitType.Carrier.Role());
			Assert.Equal(UnitRole.DefenseFleets, UnitType.Dreadnought.Role());
			Assert.Equal(UnitSize.Heavy, UnitType.Dreadnought.Size());
			Assert.False(UnitType.Scout.IsCapital());
			Assert.Equal(UnitGroup.Recon, UnitType.Probe.Group());
			Assert.Equal(UnitSize.Undefined, UnitType.Probe.Size());
		}
	}
}
