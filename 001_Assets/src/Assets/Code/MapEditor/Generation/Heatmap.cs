/*
 * Keeps two heat values per hex, low for Safe systems and high for Unsafe ones. These values
 * weight and limit where systems are placed. Any other system type reads as zero heat with no
 * coverage.
 */
using System.Collections.Generic;
using Prosper;
using Starborne.Commons.Board.Galaxy;

namespace Assets.Code.MapEditor.Generation
{
  public class Heatmap
  {
    private readonly Dictionary<HexIndex, int> _low;
    private readonly Dictionary<HexIndex, int> _high;
    

    public Heatmap()
    {
      _low = new Dictionary<HexIndex, int>();
      _high = new Dictionary<HexIndex, int>();
    }

    public void SetHeat(HexIndex hex, int low, int high)
    {
      // Only positive values are stored; a zero or negative value leaves any earlier entry for
      // that hex in place.
      if(low > 0)
        _low[hex] = low;
      if(high > 0)
        _high[hex] = high;
    }

    public int GetHeat(HexIndex hex, SystemType type)
    {
      switch (type)
      {
        case SystemType.Safe:
          return _low.ContainsKey(hex) ? _low[hex] : 0;
        case SystemType.Unsafe:
          return _high.ContainsKey(hex) ? _high[hex] : 0;
        default:
          return 0;
      }
    }

    public IEnumerable<HexIndex> GetCoverage(SystemType type)
    {
      switch (type)
      {
        case SystemType.Safe:
          // The live key collection is returned, so changing the heatmap while enumerating it
          // throws.
          return _low.Keys;
        case SystemType.Unsafe:
          return _high.Keys;
        default:
          return new HexIndex[0];
      }
    }

    public void RemoveHeat(HexIndex hex)
    {
      if(_low.ContainsKey(hex))
        _low.Remove(hex);
      if (_high.ContainsKey(hex))
        _high.Remove(hex);
    }

    public void Clear()
    {
      _low.Clear();
      _high.Clear();
    }

  }
}
