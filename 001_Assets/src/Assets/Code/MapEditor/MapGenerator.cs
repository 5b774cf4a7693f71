/*
 * Runs procedural map generation from three input fields as a chain of background jobs, with
 * progress text shown on one display. A full run goes Generate, starting-systems job,
 * _startingJobCallback, GenerateHeatmap, heatmap job, _heatmapJobCallback, FinalizeMap, final job,
 * and then _finalJobCallback, which hands the map to MapHandler and the editor.
 * GenerateStartingSystems runs only the first job and then goes straight to that last callback.
 * The stages pass their results on through the shared _map and _heatmap fields, so FinalizeMap
 * needs both earlier stages to have run. IsRunning gates new runs, and each start swaps the
 * control panel for the waiting panel.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.MapEditor.Generation;
using Assets.Code.MapEditor.Templates;
using Assets.Code.MapEditor.Utilities;
using JetBrains.Annotations;
using Prosper;
using Starborne.Commons.Board.Galaxy;
using Starborne.Graphics;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DateTime = System.DateTime;
using Debug = UnityEngine.Debug;

namespace Assets.Code.MapEditor
{
    public class MapGenerator : MonoBehaviour
    {
        /// <summary>
        /// These fields are read with int.Parse whenever a run or preview starts, so non-numeric
        /// text throws a FormatException at that point.
        /// </summary>
        [SerializeField][UsedImplicitly] private InputField _seed, _sectors, _nPerSector;
        [SerializeField][UsedImplicitly] private GameObject _controlObject, _waitingRoom;
        [SerializeField][UsedImplicitly] private TextMeshProUGUI _progressDisplay;
        [SerializeField][UsedImplicitly] private Button _generateStartingSystemsButton, _generateMapButton;

        private MainMapEditor _editor;
        private DateTime _generationStart;
        private TemplatePresenter _viewer;
        private Map _map;
        private Heatmap _heatmap;
        /// <summary>
        /// A job counts as running while its field is non-null and the job is not IsDone.
        /// </summary>
        private GenerateStartingSystemsJob _startingJob;
        private GenerateHeatmapJob _heatmapJob;
        private GenerateMapJob _finalJob;

        [UsedImplicitly]
        private void Awake()
        {
            _editor = FindObjectOfType<MainMapEditor>();
            _viewer = FindObjectOfType<TemplatePresenter>();

            // With these defaults, 50 sectors times 15 per sector gives 750 systems for the
            // starting job.
            _nPerSector.text = "15";
            _seed.text = "80085";
            _sectors.text = "50";

            _generateStartingSystemsButton.onClick.AddListener(GenerateStartingSystems);
            _generateMapButton.onClick.AddListener(Generate);
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            // Stops an unfinished starting job when the component is destroyed.
            if (_startingJob != null && !_startingJob.IsDone)
                _startingJob.Abort();
        }

        public void DisplayGenerator()
        {
            // While a job runs, only the waiting panel is shown; otherwise the controls are shown
            // along with a sector preview.
            if (IsRunning)
            {
                _controlObject.SetActive(false);
                _waitingRoom.SetActive(true);
            }
            else
            {
                _controlObject.SetActive(true);
                _waitingRoom.SetActive(false);

                var nSectors = int.Parse(_sectors.text);
                var seed = int.Parse(_seed.text);
                // The bounds are the surface areas for radius 30 and 290, the same ones the
                // generation methods use, so with the same seed and sector count the preview shows
                // exactly the hexes the starting job will receive.
                var max = HexIndex.GetSurfaceArea(290);
                var min = HexIndex.GetSurfaceArea(30);

                // Places one Star at each drawn hex; ToDictionary needs every drawn hex to be a
                // distinct key.
                _viewer.DisplayTemplate(
                    GetRandomHexes(nSectors, seed, min, max)
                        .ToDictionary(h => h,
                            h => (ABody) new Star
                                {
                                    ContentId = 409,
                                    Position = h
                                }));
            }
        }




        public void Generate()
        {
            if (IsRunning)
                return;

            // Seeds a full run with only the starting-type templates; FinalizeMap uses the other
            // templates later.
            Generate(SystemTemplateManager.GetTemplates()
                .Where(t => t.Type == SystemType.Starting));
        }

        public void GenerateStartingSystems()
        {
            if (IsRunning)
                return;

            var nSectors = int.Parse(_sectors.text);
            var nSystems = nSectors * int.Parse(_nPerSector.text);
            var seed = int.Parse(_seed.text);
            var max = HexIndex.GetSurfaceArea(290);
            var min = HexIndex.GetSurfaceArea(30);

            // Uses _startingJobOnlyCallback, so no heatmap or final job follows this stage.
            _startingJob = new GenerateStartingSystemsJob(SystemTemplateManager
                    .GetTemplates()
                    .Where(t => t.Type == SystemType.Starting),
                GetRandomHexes(nSectors, seed, min, max),
                nSystems, seed, _startingJobOnlyCallback, _statusUpdate);

            _generationStart = DateTime.Now;
            Debug
                .LogFormat("Generation started {0}",
                    _generationStart.ToShortTimeString());

            _controlObject.SetActive(false);
            _waitingRoom.SetActive(true);

            _startingJob.Start();

            // Start launches the job, and WaitFor then runs as a Unity coroutine on this
            // component, so it stops if the component's object is destroyed or deactivated.
            StartCoroutine(_startingJob.WaitFor());
        }

        public void Abort()
        {
            // Stops only the first unfinished job in stage order and nulls its field so IsRunning
            // can become false, then restores the control panel.
            if (IsRunning)
            {
                if (_startingJob != null && !_startingJob.IsDone)
                {
                    _startingJob.Abort();
                    _startingJob = null;
                }
                else if (_heatmapJob != null && !_heatmapJob.IsDone)
                {
                    _heatmapJob.Abort();
                    _heatmapJob = null;
                }
                else if (_finalJob != null && !_finalJob.IsDone)
                {
                    _finalJob.Abort();
                    _finalJob = null;
                }

                _controlObject.SetActive(true);
                _waitingRoom.SetActive(false);
            }
        }

        /// <summary>
        /// Starts the full three-stage run with the given templates; _startingJobCallback carries
        /// it on to the heatmap stage.
        /// </summary>
        public void Generate(IEnumerable<ASystemTemplate> templates)
        {
            var nSectors = int.Parse(_sectors.text);
            var nSystems = nSectors * int.Parse(_nPerSector.text);
            var seed = int.Parse(_seed.text);
            var max = HexIndex.GetSurfaceArea(290);
            var min = HexIndex.GetSurfaceArea(30);

            _startingJob = new GenerateStartingSystemsJob(templates,
                GetRandomHexes(nSectors, seed, min, max), nSystems, seed,
                _startingJobCallback, _statusUpdate);

            _generationStart = DateTime.Now;
            _progressDisplay.text = "Generating starting locations";
            Debug
                .LogFormat("Generation started {0}",
                    _generationStart.ToShortTimeString());

            _controlObject.SetActive(false);
            _waitingRoom.SetActive(true);

            _startingJob.Start();

            StartCoroutine(_startingJob.WaitFor());
        }

        private IEnumerable<HexIndex> GetRandomHexes(int n, int seed, int minDist,
            int maxDist)
        {
            // A fresh Random is made on each enumeration, so the lazy sequence is the same every
            // time it is enumerated and for every call with the same seed. Each value is an
            // integer in [minDist, maxDist), because Next excludes its upper bound, and is passed
            // to the single-argument HexIndex constructor.
            var r = new System.Random(seed);

            for (var i = 0; i < n; ++i)
                yield return new HexIndex(r.Next(minDist, maxDist));
        }

        /// <summary>
        /// This is the second stage: it stores and initializes the map from the first stage,
        /// disposes any earlier heatmap job, and runs a new one whose callback goes on to
        /// FinalizeMap.
        /// </summary>
        public void GenerateHeatmap(Map map)
        {
            _map = map;

            _map.Initialize();

            Debug.Log("Generating heatmap");
            _progressDisplay.text = "Generating heatmap";

            if (_heatmapJob != null)
            {
                _heatmapJob.Dispose();
                _heatmapJob = null;
            }

            _heatmapJob = new GenerateHeatmapJob(_map, _heatmapJobCallback,
                _statusUpdate);

            _controlObject.SetActive(false);
            _waitingRoom.SetActive(true);

            _heatmapJob.Start();

            StartCoroutine(_heatmapJob.WaitFor());
        }

        /// <summary>
        /// This is the last stage: it fills the map with every non-starting template, using the
        /// _map and _heatmap set by the earlier callbacks and the same seed as the first stage.
        /// </summary>
        public void FinalizeMap()
        {
            Debug.Log("Finalizing map");
            _progressDisplay.text = "Finalizing map";

            var seed = int.Parse(_seed.text);
            _finalJob = new GenerateMapJob(SystemTemplateManager.GetTemplates()
                    .Where(t => t.Type != SystemType.Starting), _map,
                _heatmap,
                2500, seed, _finalJobCallback, _statusUpdate);

            _finalJob.Start();

            StartCoroutine(_finalJob.WaitFor());
        }

        public bool IsRunning
        {
            get
            {
                // True while any of the three jobs exists and has not reported IsDone; Abort nulls
                // the job it stops so that job no longer counts.
                return (_startingJob != null && !_startingJob.IsDone) ||
                       (_heatmapJob != null && !_heatmapJob.IsDone) ||
                       (_finalJob != null && !_finalJob.IsDone);
            }
        }

        /// <summary>
        /// Ends the starting-only run by skipping the heatmap and finalization stages and reporting
        /// the map as finished.
        /// </summary>
        private void _startingJobOnlyCallback(Map map)
        {
            _map = map;
            _map.Initialize();
            Debug.Log("Starting locations placed");

            _finalJobCallback(map);
        }

        /// <summary>
        /// Shared end of both runs: logs the system count and the number of LocationReference
        /// entries, registers the map with MapHandler, and shows it in the editor.
        /// </summary>
        private void _finalJobCallback(Map map)
        {
            Debug.LogFormat("Generation complete {0}",
                DateTime.Now.ToShortTimeString());
            var nSystems = map.Systems.Count;
            var nStars = map.LocationReference.Count;
            Debug
                .LogFormat("{0} Systems, {1} Individual bodies",
                    nSystems, nStars);

            MapHandler.Instance.SetMap(map, false);

            _progressDisplay.text =
                $"Done! {nSystems} Systems, {nStars} Individual bodies!";
            _editor.DisplayMap(map);
        }

        private void _startingJobCallback(Map map)
        {
            _map = map;
            _map.Initialize();
            Debug.Log("Starting locations placed");

            GenerateHeatmap(map);
        }

        private void _heatmapJobCallback(Heatmap heatmap)
        {
            _heatmap = heatmap;

            Debug.Log("Heatmap generated");

            FinalizeMap();
        }

        /// <summary>
        /// Every job gets this as its status reporter, so job messages overwrite the stage text set
        /// by the methods above.
        /// </summary>
        private void _statusUpdate(string status) =>
            _progressDisplay.text = status;
    }
}
