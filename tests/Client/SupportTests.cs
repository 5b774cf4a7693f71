using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Assets.UI_Resources.UI_Scripts;
using Example;
using Prosper;
using Starborne.Client.Assets.Code;
using Starborne.Client.Assets.Code.WebCore;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using WebServiceStandIn;
using Xunit;

namespace Tests.Client
{
	/// <summary>
	/// The support window as the scene makes it, its ticket posted with an attachment to the
	/// web-service stand-in's ticket routes by the submit button, frames run by the engine stand-in.
	/// </summary>
	[Collection("Engine")]
	public class SupportTests : IDisposable
	{
		private const string Email = "support@example.com";
		private const string Password = "secret-1";

		private readonly WebService _service = new WebService(ClientConfig.ApiUrl);
		private readonly GameObject[] _roots;
		private SupportTicketWindow _window;
		private readonly WebCoreService _web;
		private readonly string _screenshot = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");

		public SupportTests()
		{
			_service.Start();
			_roots = new[] { new GameObject("Services", typeof(NetworkRelay), typeof(WebCoreService)), new GameObject("UI_PanelManager", typeof(UI_PanelManager)) };
			_web = _roots[0].GetComponent<WebCoreService>();
			_roots = _roots.Concat(new[] { Scenes.ScenePanels().gameObject }).ToArray();
			EnginePlayer.Frame(0.02f);
		}

		public void Dispose()
		{
			if (_window != null)
				UnityEngine.Object.DestroyImmediate(_window.gameObject);
			foreach (var root in _roots.Reverse())
				UnityEngine.Object.DestroyImmediate(root);
			_service.Stop();
			File.Delete(_screenshot);
		}

		private static void FramesUntil(Func<bool> done)
		{
			var clock = Stopwatch.StartNew();
			while (!done() && clock.Elapsed < TimeSpan.FromSeconds(10))
			{
				EnginePlayer.Frame(0.02f);
				Thread.Sleep(5);
			}
			Assert.True(done());
		}

		private void SignIn()
		{
			var registered = false;
			Action<WebCoreResponse<Starborne.WebCore.Common.ResponseModels.UserResponseModel>> onRegistered = response => registered = true;
			WebCoreService.PlayerRegistered += onRegistered;
			_web.Register(Email, Password, Password);
			FramesUntil(() => registered);
			WebCoreService.PlayerRegistered -= onRegistered;
			_web.Login(Email, Password);
			FramesUntil(() => _web.AccessToken != null);
		}

		/// <summary>
		/// The window as the scene makes it, its header bar with its title label and close trigger.
		/// </summary>
		private SupportTicketWindow OpenWindow()
		{
			var prefab = PlaceholderPrefab.Create("SupportTicketWindow", typeof(SupportTicketWindow));
			prefab.GetComponent<PanelHeader>().HeaderPrefab = PlaceholderPrefab.Create("Header", typeof(RectTransform), typeof(TextMeshProUGUI), typeof(EventTrigger));
			_window = UnityEngine.Object.Instantiate(prefab).GetComponent<SupportTicketWindow>();
			EnginePlayer.Frame(0.02f);
			return _window;
		}

		[Fact]
		public void ATicketIsPostedWithItsAttachmentAndSystemInfo()
		{
			var image = Enumerable.Range(0, 64).Select(i => (byte)i).ToArray();
			File.WriteAllBytes(_screenshot, image);
			SignIn();
			var window = OpenWindow();

			window.TitleInput.text = "Map freezes";
			window.DescriptionInput.text = "The map stops moving after a jump.";
			window.LoadImageButtonClicked();
			// The player picks the file in the chooser.
			window.FileChooser.CallbackYes(_screenshot);
			window.SubmitButtonClicked();
			FramesUntil(() => _service.Tickets.Any(t => t.Attachments.Any() && t.SystemInfo.Any()));

			var ticket = _service.Tickets.Single();
			Assert.Equal("Map freezes", ticket.Title);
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
			EnginePlayer.Frame(0.02f);

			Assert.True(window.DescriptionMissingContainer.activeSelf);
			Assert.False(window.TitleMissingContainer.activeSelf);
			Assert.Empty(_service.Tickets);
		}
	}
}
