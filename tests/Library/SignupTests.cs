/*
 * Checks how SignupValidator grades passwords: the message it returns, which is null for an
 * accepted password, and the grade it gives through the out parameter.
 */
using Prosper;
using Xunit;

namespace Tests.Library
{
	public class SignupTests
	{
		[Fact]
		public void CommonPasswordIsRefusedAndAnUnlistedOneAccepted()
		{
			ValidatorMessageType type;
			Assert.Equal("Password strength: none", SignupValidator.CheckPassword("Password", "pilot", out type));
			Assert.Equal(ValidatorMessageType.Invalid, type);

			Assert.Null(SignupValidator.CheckPassword("Nebula-Drift-42", "pilot", out type));
			Assert.Equal(ValidatorMessageType.Valid, type);
		}

		[Fact]
		public void RarerListedPasswordOnlyWarnsButAListedSequenceStaysInvalid()
		{
			ValidatorMessageType type;
			// A rarer listed word only draws a warning, while a listed digit sequence is still
			// refused, with a different message.
			Assert.Equal("Password strength: alarmlingly low", SignupValidator.CheckPassword("monkey", "pilot", out type));
			Assert.Equal(ValidatorMessageType.Warning, type);

			Assert.Equal("Password strength: too low", SignupValidator.CheckPassword("654321", "pilot", out type));
			Assert.Equal(ValidatorMessageType.Invalid, type);
		}
	}
}
