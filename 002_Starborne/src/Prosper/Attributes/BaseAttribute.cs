/*
 * Pairs one attribute identifier with a numeric value and holds no logic of its own.
 */
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Bson.Serialization.Options;
using Newtonsoft.Json;

namespace Prosper.Attributes
{
    public class BaseAttribute
    {
        public Attrib Attribute { get; set; }
        public double Value { get; set; }
    }
}
