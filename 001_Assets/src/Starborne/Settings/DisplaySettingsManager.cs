/*
 * Keeps the display settings (monitor index, resolution, refresh rate and windowed flag) in a
 * process-wide singleton and persists them as a text file of "KEY VALUE" lines. Load reads the
 * file once. It creates the file with current-screen defaults when it is missing and recreates it
 * when it can't be parsed. The Set methods update both the typed fields and the string dictionary,
 * Save writes the dictionary back, and ApplySettings pushes the typed fields to the screen and
 * PlayerPrefs. Load must run before ApplySettings, which throws otherwise.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Starborne.Settings
{
    /// <summary>
    /// DisplaySettings is the class responsible for storing and loading the Display Settings 
    /// for Starborne. This data will be loaded from a config file and the selected monitor 
    /// will be saved to the PlayerPrefs to be availabe to Unity as well.
    /// </summary>
    public class DisplaySettingsManager
    {
        /// <summary>
        /// The singleton instance is assigned by the constructor itself.
        /// </summary>
        private static DisplaySettingsManager _instance;

        public Dictionary<string, string> DisplaySettings;
        public Dictionary<string, string> QualitySettings;

        private string _configFileName;
        public bool IsWindowed;

        public int CurrentDisplayIndex;
        public Resolution CurrentResolution;
        public UnityEngine.QualitySettings CurrentQualitySettings;

        public bool HasInitialized;

        public DisplaySettingsManager()
        {
            // A second construction throws, whether it comes through Instance or a direct new.
            if (_instance != null)
                throw new ApplicationException("Application can only have one DisplaySettingsManager");

            DisplaySettings = new Dictionary<string, string>();
            QualitySettings = new Dictionary<string, string>();

            _instance = this;
        }
        public static DisplaySettingsManager Instance
        {
            get
            {
                // The constructor stores itself in _instance, so the result of new is not needed
                // here.
                if (_instance == null)
                    new DisplaySettingsManager();
                return _instance;
            }
        }
        public Display CurrentDisplay
        {
            // CurrentDisplayIndex is 0 until Load reads a saved value or SetDisplay changes it.
            get { return Display.displays[CurrentDisplayIndex]; }
        }

        public void Load(string configFileName)
        {
            // The path is stored before the HasInitialized check, so a later Load with another
            // name changes where Save writes without re-reading. Forward slashes become the
            // platform separator, e.g. "Config/display.txt" becomes "Config\display.txt" on
            // Windows.
            _configFileName = configFileName.Replace('/', Path.DirectorySeparatorChar);

            if (HasInitialized) return;

            if (!File.Exists(_configFileName))
            {
                CreateSettingsFile();
            }
            else
            {
                // Any failure while reading, such as a line without a space, a duplicate key, a
                // missing key or a non-numeric value, leads to the file being regenerated.
                try
                {
                    ReadSettingsFile();
                }
                catch (Exception e)
                {
                    Debug.Log("The settings file has been corrupted and " +
                              "needs to be regenerated. Reason: " + e);
                    File.Delete(_configFileName);
                    // The dictionaries must be emptied because CreateSettingsFile uses Add, which
                    // would throw on keys read before the failure.
                    ClearDictionaries();
                    CreateSettingsFile();
                }
            }

            HasInitialized = true;
        }
        /// <summary>
        /// Only DisplaySettings is written, one line per entry such as "D_RESOLUTION_WIDTH 1920".
        /// QualitySettings is not persisted.
        /// </summary>
        public void Save()
        {
            var lines = new List<string>();

            foreach (var key in DisplaySettings.Keys)
            {
                lines.Add(key + " " + DisplaySettings[key]);
            }

            File.WriteAllLines(_configFileName, lines.ToArray());
        }

        private void CreateSettingsFile()
        {
            // Defaults are the current display index, the current screen resolution and windowed
            // mode. The CurrentResolution and IsWindowed fields are set to match.
            DisplaySettings.Add("D_DISPLAY", CurrentDisplayIndex.ToString());
            DisplaySettings.Add("D_RESOLUTION_WIDTH", Screen.currentResolution.width.ToString());
            DisplaySettings.Add("D_RESOLUTION_HEIGHT", Screen.currentResolution.height.ToString());
            DisplaySettings.Add("D_RESOLUTION_REFRESH_RATE", Screen.currentResolution.refreshRate.ToString());
            DisplaySettings.Add("D_WINDOWED_MODE", bool.TrueString);
            CurrentResolution = Screen.currentResolution;
            IsWindowed = true;
            // The file is written immediately, so the next Load reads it instead of recreating it.
            Save();
        }
        private void ReadSettingsFile()
        {
            var lines = File.ReadAllLines(_configFileName);

            foreach (var line in lines)
            {
                // Lines are split on single spaces and only the first two parts are used, so
                // "D_DISPLAY 1" gives the key "D_DISPLAY" and the value "1".
                var reading = line.Split(' ');
                DisplaySettings.Add(reading[0], reading[1]);
            }

            CurrentDisplayIndex = int.Parse(DisplaySettings["D_DISPLAY"]);

            // For example, a saved index of 2 with two monitors (indices 0 and 1) is reset to 0
            // and the file is rewritten.
            if (CurrentDisplayIndex >= Display.displays.Length)
            {
                SetDisplay(0);
                Save();
            }

            var width = int.Parse(DisplaySettings["D_RESOLUTION_WIDTH"]);
            var height = int.Parse(DisplaySettings["D_RESOLUTION_HEIGHT"]);
            var refreshRate = int.Parse(DisplaySettings["D_RESOLUTION_REFRESH_RATE"]);

            CurrentResolution = new Resolution
            {
                width = width,
                height = height,
                refreshRate = refreshRate
            };

            // bool.Parse reads the "True"/"False" text that bool.ToString writes in SetWindowed
            // and CreateSettingsFile.
            IsWindowed = bool.Parse(DisplaySettings["D_WINDOWED_MODE"]);
        }
        /// <summary>
        /// The setters neither save nor apply; callers must call Save to persist and ApplySettings
        /// for the change to take effect.
        /// </summary>
        public void SetDisplay(int displayIndex)
        {
            CurrentDisplayIndex = displayIndex;
            DisplaySettings["D_DISPLAY"] = displayIndex.ToString();
        }
        public void SetResolution(Resolution resolution)
        {
            CurrentResolution = resolution;
            DisplaySettings["D_RESOLUTION_WIDTH"] = resolution.width.ToString();
            DisplaySettings["D_RESOLUTION_HEIGHT"] = resolution.height.ToString();
            DisplaySettings["D_RESOLUTION_REFRESH_RATE"] = resolution.refreshRate.ToString();
        }
        public void SetWindowed(bool isWindowed)
        {
            IsWindowed = isWindowed;
            DisplaySettings["D_WINDOWED_MODE"] = isWindowed.ToString();
        }

        public void ClearDictionaries()
        {
            DisplaySettings.Clear();
            QualitySettings.Clear();
        }
        public void ApplySettings()
        {
            if (!HasInitialized)
                throw new ApplicationException("Dispaly Settings Manager has not been initialized.");

            // The fullscreen argument is the inverse of IsWindowed.
            Screen.SetResolution(CurrentResolution.width,
                                 CurrentResolution.height,
                                 !IsWindowed,
                                 CurrentResolution.refreshRate);

            PlayerPrefs.SetInt("UnitySelectMonitor", CurrentDisplayIndex);
        }
    }
}
