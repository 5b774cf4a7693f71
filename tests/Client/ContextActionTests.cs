using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Tests.Client
{
	/// <summary>
	/// Menu entries that a condition disables, as the operative and trade handlers add them.
	/// </summary>
	public class ContextActionTests
	{
		[Fact]
		public void ADisabledEntryRunsNothingUntilItsConditionClears()
		{
			var operatives = 0;
			var sent = new List<int>();
			var menu = new ContextObject { Name = "Covert Operatives" };
			menu.Add("Spy", "Send spy".GetTooltipObject(), ActionBoxer.Box<int>(sent.Add, 7), () => operatives < 1);
			var entry = (IContextAction)menu.Actions.Single();

			Assert.True(entry.IsDisabled());
			Assert.Equal("Covert Operatives/Spy(disabled)", menu.Items.Single());
			entry.OnItemSelect(entry.Items.Single());
			Assert.Empty(sent);

			// The condition is asked again each time, so the entry comes back once it clears.
			operatives = 1;
			Assert.Equal("Covert Operatives/Spy", menu.Items.Single());
			menu.OnItemSelect("Covert Operatives/Spy");
			Assert.Equal(new[] { 7 }, sent);
		}

		[Fact]
		public void AnEntryAddedDisabledHasNoActionToRun()
		{
			var menu = new ContextObject();
			menu.AddDisabled("Fake assault", "You must first select one of your stations.".GetTooltipObject());
			var entry = (IContextAction)menu.Actions.Single();

			entry.OnItemSelect("Fake assault");

			Assert.True(entry.IsDisabled());
			Assert.True(menu.HasTooltip("Fake assault"));
		}
	}
}
