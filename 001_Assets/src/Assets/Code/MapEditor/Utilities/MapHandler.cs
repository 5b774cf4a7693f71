using System;
using Starborne.Commons.Board.Galaxy;

namespace Assets.Code.MapEditor.Utilities
{
    /// <summary>
    /// The map open in the map editor: opens the map in progress or a new one, keeps the map in
    /// progress saved as it changes, and exports it as the game's map.
    /// </summary>
    public class MapHandler
    {
        private static MapHandler _instance;

        public static MapHandler Instance
        {
            get { return _instance ?? (_instance = new MapHandler()); }
        }

        /// <summary>
        /// The map being edited, or null before one is opened.
        /// </summary>
        public Map Map { get; private set; }

        /// <summary>
        /// Opens the map in progress (an empty map when there is none) and shows it.
        /// </summary>
        public void OpenMap(Action<Map> display)
        {
            SetMap(MapManager.GetMap(), false);
            display(Map);
        }

        /// <summary>
        /// Starts an empty map, which replaces the map in progress, and shows it.
        /// </summary>
        public void NewMap(Action<Map> display)
        {
            SetMap(new Map(), true);
            display(Map);
        }

        /// <summary>
        /// Makes the map the one being edited, saving it as the map in progress if asked.
        /// </summary>
        public void SetMap(Map map, bool save)
        {
            Map = map;
            if (save)
                Save();
        }

        /// <summary>
        /// Saves the map being edited as the map in progress.
        /// </summary>
        public void Save()
        {
            if (Map != null)
                MapManager.SetMap(Map);
        }

        /// <summary>
        /// Exports the map being edited as the game's map.
        /// </summary>
        public void SaveAs()
        {
            if (Map != null)
                MapManager.ExportMap(Map);
        }

        /// <summary>
        /// Called after every edit: the map in progress is saved at once.
        /// </summary>
        public static void MapChanged()
        {
            Instance.Save();
        }
    }
}
