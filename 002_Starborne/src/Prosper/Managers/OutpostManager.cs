/*
 * Looks up outposts by id, hex position, owning station or subtype through one static
 * IOutpostHandler. Every query goes through the public Handler property, which throws
 * NullReferenceException until AssignHandler has run; ReleaseHandler clears it only when given the
 * handler now assigned.
 */
using Prosper.Entities.Outposts;
using Prosper.Entities.Stations;
using System;
using System.Collections.Generic;

namespace Prosper.Managers
{
    public static class OutpostManager
    {
        private static IOutpostHandler _handler;

        public static IOutpostHandler Handler
        {
            get
            {
                if(_handler == null)
                    throw new NullReferenceException("OutpostManage: No IOutpostHandler has been assigned!");
                return _handler;
            }
        }

        public static void AssignHandler(IOutpostHandler handler)
        {
            _handler = handler;
        }

        public static void ReleaseHandler(IOutpostHandler handler)
        {
            if(_handler == handler)
                AssignHandler(null);
        }

       	public static IEnumerable<T> All<T>() where T : Outpost
        {
            return Handler.All<T>();
        }

        public static Outpost WithId(int id)
        {
            return Handler.WithId(id);
        }

        /// <summary>
        /// Casts with as, so an outpost of another type gives null rather than an
        /// InvalidCastException; At&lt;T&gt; works the same way.
        /// </summary>
        public static T WithId<T>(int id) where T : Outpost
        {
            return WithId(id) as T;
        }

        public static Outpost At(HexIndex pos)
        {
            return Handler.At(pos);
        }

        public static T At<T>(HexIndex pos) where T : Outpost
        {
            return At(pos) as T;
        }

        public static IEnumerable<Outpost> GetOutpostsFor(Station station)
        {
            return Handler.For(station);
        }
    }
}
