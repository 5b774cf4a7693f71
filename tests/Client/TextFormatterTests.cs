/*
 * Checks the rich-text helpers of UI_Manager and their extension-method forms. Plain formatters
 * wrap a value in a style or mspace tag. Conditional ones pick the tag from a bool. MatState marks
 * each resource amount of a cost by comparing it with a stock under a chosen operator.
 */
using Assets.UI_Resources.UI_Scripts;
using Prosper;
using Xunit;

namespace Tests.Client
{
	public class TextFormatterTests
	{
		[Fact]
		public void FormattersWrapAValueInItsStyle()
		{
			Assert.Equal("<style=\"primary\">42</style>", UI_Manager.Primary("42"));
			Assert.Equal("<style=\"negative\">42</style>", "42".Negative());
			Assert.Equal("<mspace=2.5em>42</mspace>", UI_Manager.Monospace("42", 2.5f));
		}

		[Fact]
		public void ConditionalFormattersPickTheStyleFromTheCondition()
		{
			// DefNeg leaves the value bare when the condition holds and wraps it as negative
			// otherwise.
			Assert.Equal("7", UI_Manager.DefNeg(true, "7"));
			Assert.Equal("<style=\"negative\">7</style>", UI_Manager.DefNeg(false, "7"));
			// The extension form on a bool with no value returns only the opening tag.
			Assert.Equal("<style=\"positive\">", true.PosNeg());
			Assert.Equal("<style=\"negative\">7</style>", UI_Manager.PosNeg(false, "7"));
		}

		[Fact]
		public void MatStateMarksOnlyTheResourcesTheStockCannotCover()
		{
			// DynamicResource takes deuterium, metals, gases and crystals in that order, so the
			// cost is metals 10, gases 50, crystals 5 against stock 20, 20, 5.
			var cost = new DynamicResource(0, 10, 50, 5);
			var stock = new DynamicResource(0, 20, 20, 5);

			// Less counts an amount as covered only when cost < stock: metals 10 < 20 stays
			// monospaced, while gases 50 against 20 and crystals 5 against 5 both fail and are
			// wrapped as negative.
			var less = UI_Manager.MatState(cost, stock, UI_Manager.CompareOp.Less, " ");
			Assert.Contains("<mspace=2.5em>10</mspace>", less);
			Assert.Contains("<style=\"negative\">50</style>", less);
			Assert.Contains("<style=\"negative\">5</style>", less);

			// With LessEqual a stock equal to the cost covers it.
			var lessEqual = UI_Manager.MatState(cost, stock, UI_Manager.CompareOp.LessEqual, " ");
			Assert.Contains("<mspace=2.5em>5</mspace>", lessEqual);
		}
	}
}
