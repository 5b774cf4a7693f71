/*
 * Shows a map of bodies as spawned prefab objects under Container. DisplayTemplate keeps the given
 * map, and PopulateCells clears earlier spawns and spawns one object per body through
 * CelestialPrefabHandler. _objects records each spawn by the body's own Position, not the map key,
 * so it can be handed back to the handler later.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using JetBrains.Annotations;
using Prosper;
using Starborne.Commons.Board.Galaxy;
using UnityEngine;

namespace Assets.Code.MapEditor
{
	public class TemplatePresenter : MonoBehaviour
	{
		public Transform Container;
		private Dictionary<HexIndex, ABody> _contentOutput;
		private Dictionary<HexIndex, GameObject> _objects;
		[UsedImplicitly]
		private void Awake()
		{
			_objects = new Dictionary<HexIndex, GameObject>();
			_contentOutput = new Dictionary<HexIndex, ABody>();
		}
		public void DisplayTemplate(Dictionary<HexIndex, ABody> map)
		{
			_contentOutput = map;
			PopulateCells();
		}
		private void PopulateCells()
		{
			Clear();
			foreach (KeyValuePair<HexIndex, ABody> kvp in _contentOutput)
			{
				Process(kvp.Value);
			}
		}
		public void Clear()
		{
			// Keys are copied to a list first because Remove deletes from _objects, and changing a
			// dictionary while enumerating it throws.
			foreach (HexIndex key in _objects.Keys.ToList())
			{
				Remove(key);
			}
		}
		private void Process(ABody body)
		{
			if (_objects.ContainsKey(body.Position))
			{
				Remove(body.Position);
			}
			GameObject spawn = CelestialPrefabHandler.Instance.Make(body, Container);
			PlanetVisuals visuals = spawn.GetComponent<PlanetVisuals>();
			if (visuals)
			{
				visuals.Init();
			}
			_objects.Add(body.Position, spawn);
		}
		private void Remove(HexIndex pos)
		{
			if (!_objects.ContainsKey(pos))
			{
				return;
			}
			var cell = _objects[pos];
			_objects.Remove(pos);
			CelestialPrefabHandler.Instance.Unmake(cell);
		}
	}
}
