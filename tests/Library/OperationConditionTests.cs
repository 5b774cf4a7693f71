/*
 * Checks that a Scan operation condition accepts movement that is Scan, alone or with the System
 * flag added, and rejects a return from a scan as well as any other operation, even one with the
 * System flag.
 */
using Prosper.Attributes.Effects.Context;
using Prosper.Attributes.RestrictionsConditions;
using Starborne.Commons.Events;
using Xunit;

namespace Tests.Library
{
	public class OperationConditionTests
	{
		[Fact]
		public void AnOperationMatchesPlainOrSystemFlaggedButNotAsAReturn()
		{
			var condition = new OperationCondition(MovementType.Scan);

			Assert.True(condition.IsValid(new MovementContext(MovementType.Scan)));
			Assert.True(condition.IsValid(new MovementContext(MovementType.System | MovementType.Scan)));
			Assert.False(condition.IsValid(new MovementContext(MovementType.ReturnFromScan)));
			Assert.False(condition.IsValid(new MovementContext(MovementType.System | MovementType.Raid)));
		}
	}
}
