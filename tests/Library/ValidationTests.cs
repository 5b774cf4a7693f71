/*
 * Tests the name rules for display and station names, and how Influence packs a radius and a
 * strength.
 */
using Prosper;
using Xunit;

namespace Tests.Library
{
	public class ValidationTests
	{
		[Fact]
		public void DisplayNamesRejectSpacesAdminAndBadLengths()
		{
			Assert.True(StringValidationRules.DisplayNameIsValid("Commander_7"));
			Assert.False(StringValidationRules.DisplayNameIsValid("two words"));
			Assert.False(StringValidationRules.DisplayNameIsValid("AdminBob"));
			// Two characters is too short for a display name.
			Assert.False(StringValidationRules.DisplayNameIsValid("ab"));
		}

		[Fact]
		public void StationNamesAllowSingleInnerSpacesOnly()
		{
			Assert.True(StringValidationRules.StationNameIsValid("Home Base"));
			Assert.False(StringValidationRules.StationNameIsValid(" Home"));
			// Spaces are allowed only singly between words, never leading and never doubled.
			Assert.False(StringValidationRules.StationNameIsValid("Home  Base"));
		}

		[Fact]
		public void InfluencePacksRadiusAndStrengthIntoOneByte()
		{
			var influence = new Influence(2, 5);
			Assert.Equal(2, influence.Radius);
			Assert.Equal(5, influence.Strength);
			// A negative radius and a negative strength both pack to zero data.
			Assert.Equal(0, new Influence(-3, -1).Data);
		}
	}
}
