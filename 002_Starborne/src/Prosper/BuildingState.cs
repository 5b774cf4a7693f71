/*
 * Byte-backed building slot states; the members take the implicit values 0 through 3 in
 * declaration order.
 */
namespace Prosper
{
   public enum BuildingState : byte
   {
      EmptySlot,
      UnderConstruction,
      OccupiedSlot,
      BeingDemolished
   }
}
