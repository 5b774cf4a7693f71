/*
 * A starting zone whose sectors are found through BoardManager by ZoneId and ordered by ZoneOrder.
 * Reordering and removal index the sorted array by ZoneOrder, so they rely on the orders forming a
 * gapless run 0, 1, 2 and so on.
 */
using System;
using Prosper;
using System.Collections.Generic;
using System.Linq;

namespace Starborne.Commons.Board.Galaxy {
    public class StartingZone {
        public int ID { get; set; }
        public string Name { get; set; }

        public HexIndex Center { get; set; }

        public IEnumerable<StartingSector> GetSectors() {
            return BoardManager.GetSectorsInZone(ID).OrderBy(s => s.ZoneOrder);
        }

        public bool HasRoom() {
            return GetSectors().Any(s => s.HasRoom());
        }

        /// <summary>
        /// Swaps with the previous sector. For example, the sector at order 2 moves to 1, and the
        /// sector previously at index 1 moves to 2; order 0 is left alone.
        /// </summary>
        public void MoveSectorUpInOrder(int sectorId) {
            StartingSector[] sectors = GetSectors().ToArray();
            StartingSector start = sectors.FirstOrDefault(s => s.ID == sectorId);

            if (start != null && start.ZoneOrder > 0) {
                start.ZoneOrder--;
                sectors[start.ZoneOrder].ZoneOrder++;
            }
        }

        /// <summary>
        /// Swaps with the next sector; the last sector cannot move down.
        /// </summary>
        public void MoveSectorDownInOrder(int sectorId) {
            StartingSector[] sectors = GetSectors().ToArray();
            StartingSector start = sectors.FirstOrDefault(s => s.ID == sectorId);
            if (start != null && start.ZoneOrder < sectors.Length - 1) {
                start.ZoneOrder++;
                sectors[start.ZoneOrder].ZoneOrder--;
            }
        }

        public void RemoveSector(int sectorId) {
            StartingSector[] sectors = GetSectors().ToArray();
            StartingSector start = sectors.FirstOrDefault(s => s.ID == sectorId);

            if (start != null) {
                // The loop also decrements the removed sector itself before ClearZone resets it.
                // For example, removing order 1 from orders 0, 1, 2 leaves the others at 0 and 1.
                for (int i = start.ZoneOrder; i < sectors.Length; i++) {
                    sectors[i].ZoneOrder--;
                }
                start.ClearZone();
            }

            
        }

        /// <summary>
        /// Appends at the end: with three sectors already in the zone, the new one gets order 3.
        /// </summary>
        public void AddSector(StartingSector sector) {
            int count = GetSectors().Count();
            sector.SetZone(ID, count);
        }
    }
}
