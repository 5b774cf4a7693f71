using System.Collections.Generic;
using System.IO;
using System.Linq;
using Starborne.ClientModel.Handlers;
using Starborne.Commons.Entities;
using Starborne.Commons.Managers;
using Starborne.Commons.Managers.Handlers;

namespace Tests.Library
{
	/// <summary>
	/// The rules files the client ships (StreamingAssets/Rules), handed to the library as the
	/// client's JsonFileHandler hands its copies, and loaded through the client's RuleSetHandler.
	/// </summary>
	internal class ShippedRules : IJsonFileHandler
	{
		public string GetContentOf(JsonFileType type)
		{
			return File.ReadAllText(Path.Combine(UnityEngine.Application.streamingAssetsPath, "Rules", JsonFileManager.FileNameOf(type)));
		}

		public IEnumerable<JsonFileInfo> GetFiles()
		{
			return Enumerable.Empty<JsonFileInfo>();
		}

		public static void Load()
		{
			JsonFileManager.AssignHandler(new ShippedRules());
			RuleSetHandler.LoadGameRules();
			RuleSetHandler.LoadAttributeDefinitions();
			RuleSetHandler.LoadStationRules();
			RuleSetHandler.LoadBuildingRules();
			RuleSetHandler.LoadUnitRules();
		}
	}
}
