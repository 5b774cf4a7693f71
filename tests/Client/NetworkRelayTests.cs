using System;
using Example;
using GameServerStandIn;
using Prosper;
using Starborne.Commons.Networking;
using Starborne.Shared.Commons.Responses.Operations;
using Xunit;
using static Tests.Client.ProgramFixture;

namespace Tests.Client
{
	/// <summary>
	/// The client's connection to the game server (NetworkRelay) once the start program has
	/// joined it.
	/// </summary>
	[Collection("Engine")]
	public class NetworkRelayTests : IDisposable
	{
		private readonly ProgramFixture _program = new ProgramFixture(new World { ServerId = Guid.NewGuid() });

		public NetworkRelayTests()
		{
			Play(new User(User.SignUpSignInAndJoin("vega@example.com", "secret-1", "Vega")));
		}

		public void Dispose()
		{
			_program.Dispose();
		}

		/// <summary>
		/// A once listener, as the avatar panel adds one, hears the next answer and not the one
		/// after.
		/// </summary>
		[Fact]
		public void AOnceListenerHearsOnlyTheNextResponse()
		{
			var heard = 0;
			NetworkRelay.AddOnce<GetAvatarImagesPermittedResponse>(response => heard++);

			NetworkRelay.SendOperation(OperationCode.GetAvatarImagesPermitted);
			NetworkRelay.SendOperation(OperationCode.GetAvatarImagesPermitted);
			Frames(5);

			Assert.Equal(1, heard);
		}
	}
}
