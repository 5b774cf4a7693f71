/*
 * Adds systems to an existing map on a worker thread. It draws a weighted template, rotates a copy
 * by a random step from 0 to 5, and places it on a hex chosen from the heatmap's coverage for that
 * template's system type. Each placement marks the template's area in _used and removes its heat,
 * so later placements cannot overlap it. Progress is shared between the worker loop and Update
 * under _lock. Stop sets a flag that the loop checks on each pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.MapEditor.Templates;
using Prosper;
using Starborne.Commons.Board.Galaxy;

namespace Assets.Code.MapEditor.Generation
{
  public class GenerateMapJob : ThreadedJob
  {
    private readonly Action<Map> _callback;
    private readonly Action<string> _output;
    private readonly Weighted_Randomizer.StaticWeightedRandomizer<ASystem> _randomizer;
    private readonly int _seed;
    private readonly Heatmap _heatmap;
    /// <summary>
    /// Hexes already taken. The set is seeded from the map's SystemCache keys, grows in AddToMap,
    /// and is passed to FitsOnMap so new systems do not overlap.
    /// </summary>
    private readonly HashSet<HexIndex> _used;
    private readonly Map _map;
    private readonly Random _r;
    private readonly int _n;
    private int _progress;
    private int _failures;
    private bool _stopped;
    private int _lastCount;
    private object _lock = new object();
    private object _stopLock = new object();

    public GenerateMapJob(IEnumerable<ASystemTemplate> templates, Map map, Heatmap heatmap, int systemsToGenerate, int seed, Action<Map> callback, Action<string> output)
      : base()
    {
      _callback = callback;
      _output = output;
      _map = map;
      _heatmap = heatmap;
      _seed = seed;
      _randomizer = new Weighted_Randomizer.StaticWeightedRandomizer<ASystem>(_seed);
      _r = new Random(seed);
      // This is a target total, not a count to add: with 50 systems on the map and 20 requested,
      // the loop stops once the map holds 70.
      _n = systemsToGenerate + map.Systems.Count;

      foreach (var template in templates)
      {
        _randomizer.Add(template.Generate(), template.Weight);
      }

      _used = new HashSet<HexIndex>(_map.SystemCache.Keys);
    }

    public int Progress
    {
      get
      {
        int progress;
        lock (_lock)
        {
          progress = _progress;
        }
        return progress;
      }
      set
      {
        lock (_lock)
        {
          _progress = value;
        }
      }
    }

    public bool Stopped
    {
      get
      {
        bool stopped;
        lock (_stopLock)
        {
          stopped = _stopped;
        }
        return stopped;
      }
    }

    public void Stop()
    {
      lock (_stopLock)
      {
        _stopped = true;
      }
    }

    protected override void ThreadFunction()
    {
      while (!Stopped && isRunning && _randomizer.Count > 0 && _map.Systems.Count < _n)
      {
        var rotation = _r.Next(0, 6);
        var chosenTemplate = _randomizer.NextWithReplacement();
        var template = chosenTemplate.GetCopy();
        template.SectorId = -1;
        template.Rotate(rotation);
        var randomizer = GetLocationRandomizer(template);
        if (randomizer.Count > 0)
        {
          var pos = randomizer.NextWithReplacement();
          AddToMap(template, pos);
          Progress++;
        }
        else
        {
          _failures++;
          // A template with no fitting hex is dropped from the draw. Once every template is
          // dropped, _randomizer.Count reaches 0 and the loop ends even if the target was not met.
          _randomizer.Remove(chosenTemplate);
        }
      }
    }

    protected override void OnFinished()
    {
      _map.Initialize();
      _callback(_map);
    }

    public override bool Update()
    {
      if (Progress > _lastCount)
      {
        _lastCount = Progress;
        _output($"{_lastCount} systems added");
      }

      return base.Update();
    }

    /// <summary>
    /// Walks the coverage in enumeration order and yields at most n free hexes where the template
    /// fits.
    /// </summary>
    private IEnumerable<HexIndex> RandomHexesThatFit(ASystem template, int n)
    {
      foreach (var hex in _heatmap.GetCoverage(template.Type).Where(h => !_used.Contains(h)))
      {
        if (template.FitsOnMap(hex, _used))
        {
          yield return hex;
          n--;
          if (n <= 0)
            break;
        }
      }
    }

    private IEnumerable<HexIndex> GetRandomHexesThatFit(ASystem template)
    {
      return HexIndex.Zero.GetArea(350).Where(h => !_used.Contains(h) && template.FitsOnMap(h, _used));
    }

    private Weighted_Randomizer.StaticWeightedRandomizer<HexIndex> GetLocationRandomizer(ASystem system)
    {
      var randomizer = new Weighted_Randomizer.StaticWeightedRandomizer<HexIndex>(_seed);

      // The coverage is fully consumed here, before AddToMap removes heat. This matters because
      // the coverage is the heatmap's live key collection, and changing it mid-enumeration would
      // throw.
      foreach (var hex in RandomHexesThatFit(system, 100))
      {
        // The weight is heat plus one, so a hex with heat 3 is drawn with weight 4.
        randomizer.Add(hex, _heatmap.GetHeat(hex, system.Type) + 1);
      }

      return randomizer;
    }

    private void AddToMap(ASystem chosenTemplate, HexIndex position)
    {
      chosenTemplate.SetPosition(position);

      _map.AddSystem(chosenTemplate);
      foreach (var hexIndex in chosenTemplate.GetArea())
      {
        _used.Add(hexIndex);
        _heatmap.RemoveHeat(hexIndex);
      }
    }
  }
}
