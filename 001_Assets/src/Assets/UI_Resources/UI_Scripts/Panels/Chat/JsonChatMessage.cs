/*
 * Chat message with a timestamp and text, mapped to the short JSON keys "_t" and "_m".
 */
using System;
using Newtonsoft.Json;

namespace Assets.UI_Resources.UI_Scripts.Panels.Chat
{
    public class JsonChatMessage
    {
        [JsonProperty("_t")]
        public DateTime Time;

        [JsonProperty("_m")]
        public string Text;
    }
}
