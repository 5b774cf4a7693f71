/*
 * Computes a heat value on a worker thread for every hex within 350 of the origin that holds no
 * system, then hands the filled heatmap to the callback when the job finishes. The worker raises a
 * lock-guarded counter once per hex. Update reports progress through the string callback only when
 * that count has grown since the last report.
 */
using System;
using System.Linq;
using Prosper;
using Starborne.Commons.Board.Galaxy;

namespace Assets.Code.MapEditor.Generation
{
    public class GenerateHeatmapJob : ThreadedJob
    {
        private readonly Action<Heatmap> _callback;
        private readonly Action<string> _stringOutput;
        private readonly Heatmap _heatmap;
        private readonly Map _map;
        private int _count;
        /// <summary>
        /// Lock object guarding _count, which the worker thread writes and Update reads.
        /// </summary>
        private object _o = new object();
        /// <summary>
        /// Touched only by Update, so it needs no lock.
        /// </summary>
        private int _lastCount;

        public GenerateHeatmapJob(Map map, Action<Heatmap> callback, Action<string> stringOutput)
        {
            _heatmap = new Heatmap();
            _map = map;
            _callback = callback;
            _stringOutput = stringOutput;
        }

        public int Count
        {
            get
            {
                lock (_o)
                {
                    return _count;
                }
            }
            set
            {
                lock (_o)
                {
                    _count = value;
                }
            }
        }

        protected override void ThreadFunction()
        {
            FillMap();
        }

        protected override void OnFinished()
        {
            _callback(_heatmap);
        }

        public override bool Update()
        {
            if (Count > _lastCount)
            {
                _lastCount = Count;
                _stringOutput($"{_lastCount} hexes warmed up.");
            }
            return base.Update();
        }


        private void FillMap()
        {
            var start = HexIndex.Zero;
            foreach (var hex in start.GetArea(350))
            {
                // Hexes that hold a system are skipped and get no heat entry.
                if (!_map.SystemCache.ContainsKey(hex))
                    SetHeat(hex);
            }
        }

        /// <summary>
        /// The distance bands nest, so a system within 10 adds 10+5+1=16, one within 25 adds 6, and
        /// one within 50 adds 1. For example, one system at distance 8 plus two at distance 30 give
        /// 16+1+1=18, and maxHeat 982.
        /// </summary>
        private void SetHeat(HexIndex pos)
        {
            var systems50 = _map.Systems.Values.Count(s => s.GetCenter().DistanceTo(pos) <= 50);
            var systems25 = _map.Systems.Values.Count(s => s.GetCenter().DistanceTo(pos) <= 25);
            var systems10 = _map.Systems.Values.Count(s => s.GetCenter().DistanceTo(pos) <= 10);


            var baseHeat = 0;
            baseHeat += systems10 * 10;
            baseHeat += systems25 * 5;
            baseHeat += systems50;
            var maxHeat = 1000 - baseHeat;
            _heatmap.SetHeat(pos, baseHeat, maxHeat);
            Count++;
        }
    }
}
