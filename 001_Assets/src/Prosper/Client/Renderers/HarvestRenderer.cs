/*
 * Draws a node and line from each cell harvested by the local player's stations and harvesting
 * outposts to that harvester, and rebuilds them on station, outpost and claim events. Every
 * rebuild goes through UpdateHarvestNodes, which clears a harvester's old nodes before creating
 * new ones. Rebuilds run as coroutines that yield after each harvester. Removing stations only
 * destroys their nodes and drops their keys.
 */
namespace Prosper.Client.Renderers
{
    using Assets.UI_Resources.UI_Scripts.Widgets;
    using Prosper.Board;
    using Prosper.Client.Handlers;
    using Prosper.Entities.Outposts;
    using Prosper.Entities.Stations;
    using Prosper.GamePieces.Structures;
    using DravaRix;
    using Starborne.Client.Handlers;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public class HarvestRenderer : MonoBehaviour
    {
        public GameObject HarvestNodePrefab;

        public GameObject HarvestNodeLinePrefab;

        public Transform Content;

        public Color LineColor = Color.white;

        /// <summary>
        /// Keyed by harvester position; each list holds the nodes drawn toward that harvester,
        /// which are destroyed and removed together by ClearHarvestNodes.
        /// </summary>
        private Dictionary<HexIndex, List<HarvestNode>> _harvestNodes = new Dictionary<HexIndex, List<HarvestNode>>();

        private void OnEnable()
        {
            StationHandler.StationsAdded += OnStationsAdded;
            StationHandler.StationsRemoved += OnStationsRemoved;
            StationHandler.StationBuildingsUpdated += OnStationChanged;
            // OutpostHandler is reached through its Instance, so that object must already exist
            // when this component is enabled or disabled.
            OutpostHandler.Instance.OutpostsAdded += OnOutpostsAdded;
            ClaimHandler.ClaimProviderChanged += OnClaimsChanged;
        }

        private void OnDisable()
        {
            StationHandler.StationsAdded -= OnStationsAdded;
            StationHandler.StationsRemoved -= OnStationsRemoved;
            StationHandler.StationBuildingsUpdated -= OnStationChanged;
            OutpostHandler.Instance.OutpostsAdded -= OnOutpostsAdded;
            ClaimHandler.ClaimProviderChanged -= OnClaimsChanged;
        }

        private void OnClaimsChanged(IEnumerable<HexIndex> area)
        {
            List<IHarvestStructure> structures = new List<IHarvestStructure>();

            foreach (HexIndex hex in area)
            {
                // Harvesters are only searched within three hexes of a changed cell, so one
                // harvesting farther away is not refreshed by this handler.
                IEnumerable<HexIndex> closeby = hex.GetSurroundingArea(3);

                foreach (HexIndex hi in closeby)
                {
                    // A nearby harvester counts only if one of its nodes starts at the changed
                    // hex, meaning it currently draws from that cell.
                    if(_harvestNodes.ContainsKey(hi) && _harvestNodes[hi].Any(node => node.Position == hex))
                    {
                        if (Cell.At(hi).Structure is IHarvestStructure structure)
                            structures.Add(structure);
                    }
                }
            }

            // Distinct keeps a harvester touched by several changed hexes from being rebuilt more
            // than once in this pass.
            StartCoroutine(UpdateHarvestNodes(structures.Distinct().ToArray()));
        }

        private void OnOutpostsAdded(Outpost[] outposts)
        {
            IHarvestStructure[] harvs = outposts.Where(o => o is IHarvestStructure && o.Owner == Player.Me).Cast<IHarvestStructure>().ToArray();

            if (harvs.Length > 0)
                StartCoroutine(UpdateHarvestNodes(harvs));
        }

        private void OnStationChanged(Station station)
        {
            if (station.Owner == Player.Me)
                StartCoroutine(UpdateHarvestNodes(station));
        }

        private void OnStationsAdded(params Station[] stations)
        {
            IHarvestStructure[] harvs = stations.Where(s => s.Owner == Player.Me).ToArray();

            if (harvs.Length > 0)
                StartCoroutine(UpdateHarvestNodes(harvs));
        }

        private IEnumerator UpdateHarvestNodes(params IHarvestStructure[] harvesters)
        {
            foreach (IHarvestStructure harvester in harvesters)
            {
                if (harvester == null)
                    continue;

                // Clearing first removes any existing key, so the Add below does not throw for a
                // harvester that is already drawn.
                ClearHarvestNodes(harvester);

                _harvestNodes.Add(harvester.Position, new List<HarvestNode>());

                // One node is created per harvested cell, and its line speed comes from that
                // cell's harvest value.
                harvester.GetHarvestedCells().ToList().ForEach(x =>
                {
                    _harvestNodes[harvester.Position].Add(CreateHarvestNode(x.Position, harvester.Position, Cell.At(x.Position).GetHarvestValue()));
                });

                // Yielding after each harvester spreads the rebuild over several frames.
                yield return null;
            }
        }

        public void OnStationsRemoved(params Station[] stations)
        {
            ClearHarvestNodes(stations);
        }

        private void ClearHarvestNodes(params IHarvestStructure[] harvesters)
        {
            // Only positions that are present in the dictionary are cleared, and Distinct keeps
            // the same key from being handled twice.
            List<HexIndex> keys = harvesters.Select(x => x.Position).Where(x => _harvestNodes.ContainsKey(x)).Distinct().ToList();

            // All node objects of the cleared harvesters are destroyed before their keys are
            // dropped.
            _harvestNodes.Where(x => keys.Contains(x.Key)).SelectMany(x => x.Value).ForEach(x =>
            {
                Destroy(x.gameObject);
            });

            keys.ForEach(x =>
            {
                _harvestNodes.Remove(x);
            });
        }

        private HarvestNode CreateHarvestNode(HexIndex from, HexIndex to, HarvestValue harvest)
        {
            GameObject o = Instantiate(HarvestNodePrefab, from.ToVector3(), Quaternion.identity);
            o.name = $"{Cell.At(from).Name}_TO_{Cell.At(to).Name}";
            o.transform.SetParent(Content);
            // The node sits on the harvested cell and is turned to face the harvester's hex.
            o.transform.LookAt(to.ToVector3());

            // The cell's total harvest is cast to float and becomes the line's Speed.
            GameObject line = CreateHarvestNodeLine(from, to, LineColor, (float)harvest.GetTotal(), 0.5f, 1);
            line.transform.SetParent(o.transform, true);
            // These world-space values put the line at the origin with no rotation, whatever the
            // node's position and LookAt turn are.
            line.transform.position = Vector3.zero;
            line.transform.rotation = Quaternion.identity;

            // The node prefab must carry a HarvestNode component. Position stores the harvested
            // cell, which OnClaimsChanged matches against.
            HarvestNode node = o.GetComponent<HarvestNode>();
            node.Position = from;
            return node;
        }

        private GameObject CreateHarvestNodeLine(HexIndex from, HexIndex to, Color color, float speed, float offset, float count)
        {
            GameObject o = Instantiate(HarvestNodeLinePrefab);
            HarvestNodeLine line = o.GetComponent<HarvestNodeLine>();
            line.From = from;
            line.To = to;
            line.Speed = speed;
            line.Color = color;
            line.LineIndex = offset;
            line.LinesCount = count;
            // UpdateMesh is called only after every field is set, so the mesh uses these values.
            line.UpdateMesh();
            return o;
        }

        /// <summary>
        /// Runs from the inspector context menu and rebuilds nodes for all of the local player's
        /// stations and harvesting outposts, using two coroutines.
        /// </summary>
        [ContextMenu("ForceUpdate")]
        public void UpdateAll()
        {
            StartCoroutine(UpdateHarvestNodes(Player.Me.Stations.ToArray()));
            StartCoroutine(UpdateHarvestNodes(OutpostHandler.Instance.GetAll().Where(o => o.Owner == Player.Me && o is IHarvestStructure).Cast<IHarvestStructure>().ToArray()));
        }
    }
}
