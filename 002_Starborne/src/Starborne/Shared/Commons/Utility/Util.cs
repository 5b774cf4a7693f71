namespace Starborne.Shared.Commons.Utility
{
    /// <summary>
    /// Shared utility functions; TravelTimeCalculator imports it under the name Util.
    /// </summary>
    public static class Util
    {
    }
}
