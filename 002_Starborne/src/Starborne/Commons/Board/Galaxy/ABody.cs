/*
 * Models a map body as a tree: each body has a position, a radius of occupied hexes and a list of
 * orbiting child bodies, and each operation recurses from a body into its children. Moves,
 * rotations, area queries and map filling all visit a parent before its children, so a whole
 * system can be placed, copied or listed through its root. The copy constructor builds a new child
 * list from each child's GetCopy instead of sharing the list. The attributes let the MongoDB
 * driver store subclasses polymorphically and read them back as OrbitingBody or Star.
 */
using Starborne.Commons.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson.Serialization.Attributes;
using Prosper;
using Prosper.Board;
using Starborne.Commons.Board;

namespace Starborne.Commons.Board.Galaxy {
    [BsonKnownTypes(typeof(OrbitingBody), typeof(Star))]
    [BsonDiscriminator(RootClass = true)]
    public abstract class ABody {

        public int TemplateId { get; set; }
        public int ContentId { get; set; }
        public HexIndex Position { get; set; }
        public int Radius { get; set; }

        public List<OrbitingBody> Bodies { get; private set; }

        public abstract ASystem GetSystem();

        public abstract ABody GetCopy();

        protected ABody()
        {
            Bodies = new List<OrbitingBody>();
        }

        protected ABody(ABody other)
        {
            TemplateId = other.TemplateId;
            ContentId = other.ContentId;
            Position = other.Position;
            Radius = other.Radius;
            Bodies = other.Bodies.Select(b => b.GetCopy() as OrbitingBody).ToList();
        }

        [BsonIgnore]
        public CellContentType ContentType
        {
            get { return CellContentProperties.GetTypeById(ContentId); }
        }

        public void Initialize()
        {
            foreach(var body in Bodies)
            {
                body.SetParent(this);
                body.Initialize();
            }
        }

        /// <summary>
        /// Returns early for a body already in the list, so repeated calls neither duplicate it nor
        /// set its parent again.
        /// </summary>
        public void AddBody(OrbitingBody body)
        {
            if (Bodies.Contains(body)) return;
            Bodies.Add(body);
            body.SetParent(this);
        }

        public void SetPosition(HexIndex position)
        {
            // Children move by the same delta as the parent, so each keeps its offset from it.
            var delta = position - Position;
            Position = position;
            foreach (var body in Bodies)
            {
                body.SetPosition(body.Position + delta);
            }
        }

        /// <summary>
        /// Updates currentMap along with the move. The old entry is removed only if it still points
        /// at this body. When the target hex is already a key, this body keeps its position and
        /// entry, but its children are still shifted by the delta.
        /// </summary>
        public void SetPosition(HexIndex position, Dictionary<HexIndex, ABody> currentMap)
        {
            var delta = position - Position;
            if (!currentMap.ContainsKey(position))
            {
                if (currentMap.ContainsKey(Position) && currentMap[Position] == this)
                {
                    currentMap.Remove(Position);
                }
                Position = position;
                currentMap.Add(Position, this);
            }

            foreach (var body in Bodies)
            {
                body.SetPosition(body.Position + delta, currentMap);
            }
        }

        public IEnumerable<HexIndex> GetArea()
        {
            return Position.GetArea(Radius).Concat(Bodies.SelectMany(b => b.GetArea())).Distinct();
        }

        public IEnumerable<HexIndex> GetPaddedArea(int padding)
        {
            return Position.GetArea(Radius + padding).Concat(Bodies.SelectMany(b => b.GetPaddedArea(padding))).Distinct();
        }

        /// <summary>
        /// Applies RotatedCw to Position r times, so an r of 0 or less leaves this body's position
        /// as it is; the same r is then passed to each child.
        /// </summary>
        public virtual void Rotate(int r)
        {
            HexIndex h = Position;
            for (var i = 0; i < r; i++)
            {
                h = h.RotatedCw;
            }
            Position = h;
            foreach (var body in this.Bodies)
            {
                body.Rotate(r);
            }
        }

        /// <summary>
        /// Depth-first search: returns this body on an exact position match, otherwise the first
        /// match found in child order, or null.
        /// </summary>
        public ABody GetBody(HexIndex position)
        {
            if (position == Position) return this;
            foreach(var body in Bodies)
            {
                var b = body.GetBody(position);
                if (b != null) return b;
            }
            return null;
        }

        /// <summary>
        /// Writes ContentId at the body's own hex and adds 0 only for radius hexes not yet present,
        /// so existing entries survive. Children run afterwards, so a child's ContentId replaces a
        /// 0 that its parent put on the child's hex.
        /// </summary>
        public virtual void PopulateMap(Dictionary<HexIndex, int> map)
        {
            map[Position] = ContentId;
            foreach (var h in Position.GetArea(Radius))
            {
                if (!map.ContainsKey(h)) map.Add(h, 0);
            }

            foreach(var body in Bodies)
            {
                body.PopulateMap(map);
            }
        }

        public virtual void AddToMap(Dictionary<HexIndex, ABody> map)
        {
            map[Position] = this;
            foreach(var body in Bodies)
            {
                body.AddToMap(map);
            }
        }

        public virtual void GetBodies(List<ABody> outputList)
        {
            outputList.Add(this);
            foreach (var body in Bodies)
            {
                body.GetBodies(outputList);
            }
        }
    }
}
