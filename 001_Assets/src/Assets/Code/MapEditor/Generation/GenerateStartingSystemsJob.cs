/*
 * Builds a new map of n starting systems on a worker thread, grouped into sectors around the given
 * cluster centroids. Each pass draws a weighted template, rotates a copy, and samples up to 150
 * random free hexes where it fits. The copy is placed on the hex with the lowest
 * RateSystemPosition score. The placed system joins the nearest centroid's cluster, whose member
 * list and count feed the scores of later placements. Count is shared with Update under _o.
 * OnFinished turns the systems and centroids into a Map for the callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Assets.Code.MapEditor.Templates;
using Prosper;
using Starborne.Commons.Board.Galaxy;
using Weighted_Randomizer;

namespace Assets.Code.MapEditor.Generation
{
  public class GenerateStartingSystemsJob : ThreadedJob
  {
    private readonly Action<Map> _callback;
    private readonly Action<string> _stringOutput;
    private readonly HashSet<HexIndex> _used;
    private readonly StaticWeightedRandomizer<ASystem> _randomizer;
    private readonly Dictionary<HexIndex, int> _sectorIds;
    private readonly Dictionary<HexIndex, int> _maxDistanceFromCentroid;
    private readonly Dictionary<HexIndex, int> _clusterMemberCount;
    private readonly Dictionary<HexIndex, List<HexIndex>> _clusterMembers;
    private readonly int _n;
    private readonly int _k;
    /// <summary>
    /// This is the integer share per cluster: n of 100 over 3 centroids gives 33.
    /// </summary>
    private readonly int _nPerK;
    private readonly List<ASystem> _output;
    private readonly Random _r;
    private int _count;
    private int _lastCount;
    private object _o = new object();

    public GenerateStartingSystemsJob(IEnumerable<ASystemTemplate> templates, IEnumerable<HexIndex> clusterCentroids, int n, int seed, Action<Map> callback, Action<string> stringOutput)
    {
      _callback = callback;
      _stringOutput = stringOutput;
      _n = n;
      _k = clusterCentroids.Count();
      _nPerK = n / _k;
      _maxDistanceFromCentroid = clusterCentroids.ToDictionary(c => c, c => 0);
      _clusterMemberCount = _maxDistanceFromCentroid.Keys.ToDictionary(c => c, c => 0);
      _sectorIds = new Dictionary<HexIndex, int>();
      // Each member list starts with its centroid, so averages over it never see an empty list.
      // _clusterMemberCount starts at zero and counts only placed systems.
      _clusterMembers = _clusterMemberCount.Keys.ToDictionary(c => c, c =>
      {
        var members = new List<HexIndex>();
        members.Add(c);
        return members;
      });
      var i = 0;
      // Sector IDs follow distance from HexIndex.Zero: the nearest centroid gets 0, the next gets
      // 1, and so on.
      foreach (var centroid in _clusterMemberCount.Keys.OrderBy(c => c.DistanceTo(HexIndex.Zero)))
      {
        _sectorIds.Add(centroid, i++);
      }
      _output = new List<ASystem>(_n);
      _randomizer = new StaticWeightedRandomizer<ASystem>(seed);

      foreach (var template in templates)
      {
        _randomizer.Add(template.Generate(), template.Weight);
      }

      _used = new HashSet<HexIndex>();
      _r = new Random(seed);
    }

    public int Count
    {
      get
      {
        lock (_o)
          return _count;
      }
      set
      {
        lock (_o)
          _count = value;
      }
    }

    protected override void ThreadFunction()
    {
      try
      {
        while (_output.Count < _n && isRunning)
        {
          var rotation = _r.Next(0, 6);
          var template = _randomizer.NextWithReplacement().GetCopy();
          template.Rotate(rotation);

          var hexesByDistanceFromCentroid = RandomHexesThatFit(template, 150).ToList().OrderBy(hex => RateSystemPosition(hex)).ToList();

          // A pass with no usable hex places nothing, and the loop retries with a fresh template
          // and rotation.
          if (hexesByDistanceFromCentroid.Count == 0 || hexesByDistanceFromCentroid.Min(h => RateSystemPosition(h)) == double.MaxValue)
            continue;

          // The lowest score wins, since the list is sorted in ascending order.
          var bestPos = hexesByDistanceFromCentroid.First();

          var closestCentroid = _clusterMemberCount.Keys.OrderBy(h => h.DistanceTo(bestPos)).First();
          var centroidDistance = bestPos.DistanceTo(closestCentroid);

          _clusterMemberCount[closestCentroid] = _clusterMemberCount[closestCentroid] + 1;
          _clusterMembers[closestCentroid].Add(bestPos);
          if (_maxDistanceFromCentroid[closestCentroid] < centroidDistance)
            _maxDistanceFromCentroid[closestCentroid] = centroidDistance;

          // IDs run 0, 1, 2 in placement order and become the keys of the map's Systems
          // dictionary.
          template.ID = _output.Count;
          template.SectorId = _sectorIds[closestCentroid];
          template.Initialize();
          template.SetPosition(bestPos);
          _output.Add(template);
          Count++;
          foreach (var hexIndex in template.GetArea())
          {
            _used.Add(hexIndex);
          }
        }
      }
      catch (ThreadAbortException)
      {
        throw;
      }
    }

    private IEnumerable<HexIndex> RandomHexesThatFit(ASystem template, int h)
    {
      int maxSpiralIndex = HexIndex.GetSurfaceArea(320);
      while (h > 0 && isRunning)
      {
        // Draws can repeat, and _used does not change while the iterator runs, so the same hex may
        // be yielded more than once.
        var next = _r.Next(0, maxSpiralIndex);
        var hex = new HexIndex(next);

        if (_used.Contains(hex))
        {
          continue;
        }

        if (!template.FitsOnMap(hex, _used))
        {
          continue;
        }

        h--;
        yield return hex;
      }
    }

    private IEnumerable<HexIndex> RandomHexesThatFitSequentially(ASystem template, int h)
    {
      foreach (var hex in HexIndex.Zero.GetArea(320).Where(hex => !_used.Contains(hex)).OrderBy(hex => RateSystemPosition(hex)))
      {
        if (!template.FitsOnMap(hex, _used))
          continue;

        yield return hex;
        h--;
        if (h <= 0)
          break;
      }
    }

    private double RatePositionWithinSector(HexIndex pos, HexIndex centroid)
    {
      double systemDensityInSector = _clusterMemberCount.Values.Average();
      var systemDensityInThisSector = 0.0;
      if (systemDensityInSector > 0)
      {
          // This is cluster size relative to the average, floored at 0.01: counts 4 and 2 average
          // 3, giving 1.33 for the first. Before any placement the average is 0, the factor stays
          // 0, and every position scores 0.
          systemDensityInThisSector = Math.Max(_clusterMemberCount[centroid] / _clusterMemberCount.Values.Average(), 0.01);
      }

      double nearbySystems = _clusterMembers[centroid].Count(m => m.DistanceTo(pos) < 20);
      // With no member within distance 20, the count is taken as 10.
      if (nearbySystems == 0)
        nearbySystems = 10;
      // Example: an average distance of 10, two near members and a density of 1.33 give a score of
      // about 26.7.
      return _clusterMembers[centroid].Average(m => m.DistanceTo(pos)) * nearbySystems * systemDensityInThisSector;
    }

    private IEnumerable<HexIndex> RandomHexes(int n)
    {
      int maxSpiralIndex = HexIndex.GetSurfaceArea(350);
      while (n > 0 && isRunning)
      {
        var next = _r.Next(0, maxSpiralIndex);
        n--;
        yield return new HexIndex(next);
      }
    }

    private double RateSystemPosition(HexIndex pos)
    {
      var bestCentroid = _clusterMemberCount.Keys.OrderBy(h => h.DistanceTo(pos)).First();
      double centroidBias = 1;
      var centroidCount = _clusterMemberCount[bestCentroid];
      // A cluster already holding its share has its score doubled, which steers placements toward
      // emptier clusters.
      if (centroidCount >= _nPerK)
        centroidBias = 2.0;

      return RatePositionWithinSector(pos, bestCentroid) * centroidBias;
    }

    protected override void OnFinished()
    {
      var map = new Map
      {
        Systems = _output.ToDictionary(s => s.ID, s => s),
        Sectors = _sectorIds.Select(s =>
        {
          var sec = new StartingSector();
          sec.Centroid = s.Key;
          sec.ID = s.Value;
          return sec;
        }).ToList(),
      };

      _callback(map);
    }

    public List<ASystem> Output()
    {
      // Returns a copy once the job is done, and null before that.
      return IsDone
        ? _output.ToList()
        : null;
    }

    public override bool Update()
    {
      if (Count > _lastCount)
      {
        _lastCount = Count;
        _stringOutput($"{_lastCount} systems added.");
      }
      return base.Update();
    }
  }
}
