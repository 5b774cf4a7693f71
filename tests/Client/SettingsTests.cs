using System.IO;
using Starborne.Settings;
using UnityEngine;
using Xunit;

namespace Tests.Client
{
	/// <summary>
	/// The settings panel's display settings, kept in the config file DisplaySettingsManager reads,
	/// frames run by the engine stand-in.
	/// </summary>
	[Collection("Engine")]
	public class SettingsTests
	{
		[Fact]
		public void AResolutionChosenAndSavedIsReadBackFromTheConfigFile()
		{
			var screen = Screen.currentResolution;
			File.Delete(SettingsPanel.DisplayConfigFileName);
			var display = DisplaySettingsManager.Instance;
			display.ClearDictionaries();
			display.HasInitialized = false;
			var panel = Object.Instantiate(PlaceholderPrefab.Create("SettingsPanel", typeof(SettingsPanel))).GetComponent<SettingsPanel>();
			EnginePlayer.Frame(0.02f);

			// The player picks the first resolution offered and presses save.
			panel.ResolutionsDropdown.value = 0;
			panel.OnResolutionsDropdownValueChanged();
			panel.SaveSettings();
			Object.DestroyImmediate(panel.gameObject);
			Screen.SetResolution(screen.width, screen.height, Screen.fullScreen);
			// The next start reads the file.
			display.ClearDictionaries();
			display.HasInitialized = false;
			display.Load(SettingsPanel.DisplayConfigFileName);

			Assert.Equal(Screen.resolutions[0].width, display.CurrentResolution.width);
			Assert.Equal(Screen.resolutions[0].height, display.CurrentResolution.height);
			Assert.True(display.IsWindowed);
		}
	}
}
