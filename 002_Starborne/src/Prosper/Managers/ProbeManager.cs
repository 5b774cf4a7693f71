/*
 * Answers probe queries by hex position, id or owning player by delegating to one static
 * IProbeHandler. AssignHandler must run first, as each query reads the Handler property, which
 * throws ArgumentException when no handler is set; there is no release method, so a handler stays
 * until replaced.
 */
using Starborne.Commons.Entities.Detection;
using System;
using System.Collections.Generic;

namespace Prosper.Managers
{
    public static class ProbeManager
    {
        private static IProbeHandler _handler;

        static IProbeHandler Handler
        {
            get
            {
                if(_handler == null)
                    throw new ArgumentException("ProbeManager: No handler assigned");
                return _handler;
            }
        }

        public static void AssignHandler(IProbeHandler handler)
        {
            _handler = handler;
        }

        public static bool HasProbe(HexIndex pos)
        {
            return Handler.HasProbe(pos);
        }

        public static AProbe WithId(int id)
        {
            return Handler.WithId(id);
        }

        public static IEnumerable<AProbe> GetProbesAt(HexIndex pos)
        {
            return Handler.GetProbesAt(pos);
        }

        public static IEnumerable<AProbe> For(Player prober)
        {
            return Handler.For(prober);
        }
    }
}
