using System;
using System.IO;
using System.Linq;
using Assets.UI_Resources.UI_Scripts;
using Example;
using GameServerStandIn;
using UnityEngine;
using Xunit;
using static Tests.Client.ProgramFixture;

namespace Tests.Client
{
	/// <summary>
	/// The support window of the game scene, opened by its button once the user plays: its
	/// ticket posted with an attachment to the web-service stand-in's ticket routes by the submit
	/// button.
	/// </summary>
	[Collection("Engine")]
	public class SupportTests : IDisposable
	{
		private readonly ProgramFixture _program = new ProgramFixture(new World { ServerId = Guid.NewGuid() });
		/// <summary>
		/// A new name under the temp folder for each test instance, so runs never share a
		/// screenshot; File.Delete in Dispose does not throw when a test never wrote it.
		/// </summary>
		private readonly string _screenshot = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");

		public SupportTests()
		{
			// Done in the constructor so every test starts already in play with a joined user,
			// which the window's button needs.
			Play(new User(User.SignUpSignInAndJoin("support@example.com", "secret-1", "Vega")));
		}

		public void Dispose()
		{
			_program.Dispose();
			File.Delete(_screenshot);
		}

		private static SupportTicketWindow OpenWindow()
		{
			UnityEngine.Object.FindObjectOfType<UI_ButtonHelper>().ToggleSupportPanel();
			return Shown<SupportTicketWindow>();
		}

		[Fact]
		public void ATicketIsPostedWithItsAttachmentAndSystemInfo()
		{
			// Bytes 0 to 63 in order, so the attachment comparison below would catch reordering or
			// truncation.
			var image = Enumerable.Range(0, 64).Select(i => (byte)i).ToArray();
			File.WriteAllBytes(_screenshot, image);
			var window = OpenWindow();

			window.TitleInput.text = "Map freezes";
			window.DescriptionInput.text = "The map stops moving after a jump.";
			window.LoadImageButtonClicked();
			// The player picks the file in the chooser.
			window.FileChooser.CallbackYes(_screenshot);
			window.SubmitButtonClicked();
			// The post finishes some frames later, so frames are pumped until a ticket with both
			// an attachment and system info exists; asserting sooner would race the upload.
			Frames(() => _program.WebService.Tickets.Any(t => t.Attachments.Any() && t.SystemInfo.Any()));

			// Single also fails if more than one ticket was posted.
			var ticket = _program.WebService.Tickets.Single();
			Assert.Equal("Map freezes", ticket.Title);
			// Attachments are keyed by the bare file name, without the temp directory.
			Assert.Equal(image, ticket.Attachments[Path.GetFileName(_screenshot)]);
			Assert.Equal(SystemInfo.operatingSystem, ticket.SystemInfo["OperatingSystem"]);
			Assert.Equal("Success!", window.StatusText.text);
		}

		[Fact]
		public void ATicketWithoutADescriptionIsNotSent()
		{
			var window = OpenWindow();

			window.TitleInput.text = "Map freezes";
			window.DescriptionInput.text = string.Empty;
			window.SubmitButtonClicked();
			// One frame is given for validation; the empty description must block the post, so
			// only its marker shows and the ticket list stays empty.
			Frames(1);

			Assert.True(window.DescriptionMissingContainer.activeSelf);
			Assert.False(window.TitleMissingContainer.activeSelf);
			Assert.Empty(_program.WebService.Tickets);
		}
	}
}
