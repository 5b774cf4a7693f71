using System;
using System.IO;
using System.Linq;
using Assets.UI_Resources.UI_Scripts;
using Example;
using GameServerStandIn;
using Starborne.Settings;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.Client
{
	/// <summary>
	/// The settings panel of the game as the start program runs it: the display settings kept in
	/// the config file DisplaySettingsManager reads, the UI scale in the saved preferences, both
	/// applied when the program starts again.
	/// </summary>
	[Collection("Engine")]
	public class SettingsTests
	{
		[Fact]
		public void AResolutionAndAUiScaleSavedInTheSettingsPanelComeBackAtTheNextStart()
		{
			var screen = Screen.currentResolution;
			var display = DisplaySettingsManager.Instance;
			File.Delete(SettingsPanel.DisplayConfigFileName);
			try
			{
				float picked;
				using (new ProgramFixture(new World { ServerId = Guid.NewGuid() }))
				{
					ProgramFixture.Play(new User(User.SignUpSignInAndJoin("vega@example.com", "secret-1", "Vega")));
					// The settings button, the first resolution offered, the + button and the save button.
					UnityEngine.Object.FindObjectOfType<UI_ButtonHelper>().ToggleGameSettingsPanel();
					EnginePlayer.Frame(0.02f);
					var panel = UnityEngine.Object.FindObjectsOfType<SettingsPanel>().Single(settings => settings.ToggledOn);
					panel.ResolutionsDropdown.value = 0;
					panel.OnResolutionsDropdownValueChanged();
					panel.PlusScale(0.25f);
					picked = UI_Manager.Instance.CanvasScaler.scaleFactor;
					panel.SaveSettings();
				}
				// The next start: a new process, full screen at the screen's own resolution.
				Screen.SetResolution(screen.width, screen.height, true);
				display.ClearDictionaries();
				display.HasInitialized = false;
				using (new ProgramFixture(new World { ServerId = Guid.NewGuid() }))
				{
					ProgramFixture.Frames(() => SceneManager.GetActiveScene().name == "Login");

					Assert.Equal(picked, UI_Manager.Instance.CanvasScaler.scaleFactor);
					Assert.Equal(new[] { Screen.resolutions[0].width, Screen.resolutions[0].height }, new[] { Screen.width, Screen.height });
					Assert.False(Screen.fullScreen);
				}
			}
			finally
			{
				File.Delete(SettingsPanel.DisplayConfigFileName);
				display.ClearDictionaries();
				display.HasInitialized = false;
				PlayerPrefs.SetFloat("uiScale", 1f);
				PlayerPrefs.Save();
				Screen.SetResolution(screen.width, screen.height, false);
			}
		}
	}
}
