namespace Starborne.Commons.Entities.Detection
{
    /// <summary>
    /// Marks what probes and scans can detect on the board: missions, star missions and the hints
    /// that lead to them.
    /// </summary>
    public interface IDetectable
    {
    }
}
