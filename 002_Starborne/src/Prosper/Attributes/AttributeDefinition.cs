/*
 * Data record for one attribute: a default value, lower and upper bounds each paired with a Has
 * flag, whether supply and unit count affect it, the modifier used when out of supply, and its
 * type and behavior. GameAttribute reads MinValue and MaxValue from it.
 */
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Bson.Serialization.Options;
using Newtonsoft.Json;
using System;

namespace Prosper.Attributes
{

    //An AttributeDefinition holds the initial values for a particular Attribute type
    public class AttributeDefinition
    {
        public Attrib AttributeId { get; set; }
        public AttributeType Type { get; set; }
        public double Default { get; set; }
        public Boolean HasMinValue { get; set; }
        public double MinValue { get; set; }
        public Boolean HasMaxValue { get; set; }
        public double MaxValue { get; set; }
        public bool IsSupplyDependent { get; set; }
        public double OutOfSupplyModifier { get; set; }
        public bool AffectedByCount { get; set; }
        public AttributeBehavior Behavior { get; set; }
    }
}
