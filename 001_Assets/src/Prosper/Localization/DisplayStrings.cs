using System.Collections.Generic;

namespace Prosper.Localization
{
    /// <summary>
    /// Class object to mock json template for display strings.
    /// </summary>
    public class DisplayStrings
    {
        /// <summary>
        /// Constructor to allow JsonConverter to instance DisplayStrings.
        /// </summary>
        public DisplayStrings()
        {
        }

        /// <summary>
        /// Property names must match the JSON keys, as Json.NET binds by name.
        /// </summary>
        public Dictionary<string, string> Attribs { get; set; }

        public Dictionary<string, string> BuildingDescription { get; set; }

        public EffectTargetDisplay[] EffectTargetDisplays { get; set; }
    }

    public class EffectTargetDisplay
    {
        public EffectTargetDisplay()
        {
        }

        public string TargetString { get; set; }

        public string StringFormat { get; set; }
    }
}
