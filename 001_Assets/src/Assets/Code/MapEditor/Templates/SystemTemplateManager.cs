/*
 * Keeps every system template in memory, keyed by ID, and mirrors them to a BSON file in the
 * streaming assets Map folder. Awake first loads cell content types from JSON, then reads and
 * initializes the saved templates, creating an empty file when none exists. Static methods reach
 * the singleton instance, and each add, remove or explicit save rewrites the whole file.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JetBrains.Annotations;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using Newtonsoft.Json;
using Prosper.Board;
using UnityEngine;

namespace Assets.Code.MapEditor.Templates
{
	/// <summary>
	/// Wrapper so the template list serializes as one BSON document with a Templates field.
	/// </summary>
	public class BsonSystemTemplates
	{
		public BsonSystemTemplates(IEnumerable<ASystemTemplate> templates)
		{
			Templates = templates.ToList();
		}
		public List<ASystemTemplate> Templates { get; set; }
	}
	public class SystemTemplateManager : SingletonMonoBehaviour<SystemTemplateManager>
	{
		private Dictionary<int, ASystemTemplate> _templates;
		[UsedImplicitly]
		private void Awake()
		{
			string contentsJSON = Path.Combine(Application.streamingAssetsPath, "Map", "CellContentTypes.json");
			var contents = JsonConvert.DeserializeObject<List<CellContentType>>(File.ReadAllText(contentsJSON));
			CellContentProperties.Init(contents);
			string loadLocation = Path.Combine(Application.streamingAssetsPath, "Map", "SystemTemplates.bytes");
			try
			{
				byte[] bytes = File.ReadAllBytes(loadLocation);
				BsonSystemTemplates templatesBson = BsonSerializer.Deserialize<BsonSystemTemplates>(bytes);
				// ToDictionary throws if two saved templates share an ID.
				_templates = templatesBson.Templates.ToDictionary(t => t.ID, t => t);
				foreach (ASystemTemplate t in _templates.Values)
				{
					t.Initialize();
				}
			}
			catch (IOException)
			{
				// An IO error for a file that exists is rethrown. A missing file or Map folder
				// (both IOException subclasses) falls back to an empty store that Save writes out
				// at once, creating the folder.
				if (File.Exists(loadLocation))
				{
					throw;
				}
				Debug.LogFormat("File not found. Creating file @ {0}", loadLocation);
				_templates = new Dictionary<int, ASystemTemplate>();
				Save();
			}
		}
		public static void AddTemplate(ASystemTemplate template)
		{
			SystemTemplateManager manager = Instance;
			manager.Add(template);
		}
		public static void RemoveTemplate(int id)
		{
			SystemTemplateManager manager = Instance;
			manager.Remove(id);
		}
		private void Add(ASystemTemplate template)
		{
			// New IDs are one above the current maximum, so keys 0, 3 and 5 give 6; gaps are not
			// reused, the first template gets 0, and any ID already set on the template is
			// overwritten.
			if (_templates.Count > 0)
			{
				template.ID = _templates.Keys.Max() + 1;
			}
			else
			{
				template.ID = 0;
			}
			_templates.Add(template.ID, template);
			Save();
		}
		private void Remove(int id)
		{
			_templates.Remove(id);
			Save();
		}

		public static void SaveTemplates()
		{
			SystemTemplateManager manager = Instance;
			manager.Save();
		}
		private void Save()
		{
			byte[] bytes = new BsonSystemTemplates(_templates.Values).ToBson();
			string saveLocation = Path.Combine(Application.streamingAssetsPath, "Map");
			if (!Directory.Exists(saveLocation))
			{
				Directory.CreateDirectory(saveLocation);
			}
			saveLocation = Path.Combine(saveLocation, "SystemTemplates.bytes");
			File.WriteAllBytes(saveLocation, bytes);
		}
		public static ASystemTemplate GetTemplate(int id)
		{
			return Instance._templates[id];
		}
		public static IEnumerable<ASystemTemplate> GetTemplates()
		{
			return Instance._templates.Values;
		}
		public static IEnumerable<T> GetTemplatesOfType<T>() where T : ASystemTemplate
		{
			return Instance._templates.Values.Where(t => t is T).Cast<T>();
		}
	}
}
