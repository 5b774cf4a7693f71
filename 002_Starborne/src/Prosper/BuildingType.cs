/*
 * Integer ids for building types, with Unknown at -1 and the others grouped in value bands that do
 * not follow declaration order. Members without an explicit value take the previous member's value
 * plus one, so renumbering a neighbour also shifts them.
 */
namespace Prosper
{
   public enum BuildingType : int
   {
      Unknown = -1,
      CommandCenter = 0,
      LivingQuartersTier1 = 500,
      MetalRefineryTier1 = 510,
      GasRefineryTier1 = 520,
      CrystalRefineryTier1 = 530,
      Warehouse = 600,
      NavyCommand = 220,
      PerimeterDefense = 231,
      ForceFieldProjector = 232,
      Shipyard = 300,
      LogisticSupport = 222,
      SpaceAcademy = 230,
      CommunicationArray = 310,
      /// <summary>
      /// HangarExtension and DataBureau follow CommunicationArray (310), so they become 311 and
      /// 312.
      /// </summary>
      HangarExtension,
      DataBureau,
      AstroFarm = 320,
      PortalGenerator = 321,
      ScoutCommand = 322,
      StrategicDivision = 330,
      DockingBay = 400,
      MerchantHouse = 420,
      AdministrationOffice = 331,
      ResourceVault = 200,
      StarChamber = 410,
      /// <summary>
      /// HarvestOffice and SmeltingPlant follow StarChamber (410), so they become 411 and 412;
      /// neither collides with the 420 band below.
      /// </summary>
      HarvestOffice,
      SmeltingPlant,
      ShippingZone = 421,
      IndustrialDocks = 422,
      IndustrialComplex = 430,
      TransitNexus = 431,
      SurveyDepartment = 432,
   }
}
