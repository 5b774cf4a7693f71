/*
 * Update bundle that groups other bundles and applies them in order.
 */
using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson.Serialization.Attributes;

namespace Prosper.ClientObjects.UpdateBundles
{
    public class UpdateCollection : AObject, IUpdateBundle
    {
        [BsonElement("_u")]
        public List<IUpdateBundle> Updates { get; set; }

        /// <summary>
        /// Copies the params array into a list. With no arguments the list is empty and Apply does
        /// nothing.
        /// </summary>
        public UpdateCollection(params IUpdateBundle[] bundles)
        {
            Updates = bundles.ToList();
        }

        public void Apply()
        {
            foreach (IUpdateBundle b in Updates)
                b.Apply();
        }
    }
}
