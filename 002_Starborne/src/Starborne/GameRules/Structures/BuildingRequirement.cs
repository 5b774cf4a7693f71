/*
 * One requirement entry of a definition; BuildingRules reads only its Id, as a building key.
 */
namespace Starborne.GameRules.Structures {
  public class BuildingRequirement  {
    public enum NodeRequirementType {
      Building,
      Module,
      Card
    }
    public NodeRequirementType RequirementType; 

    public int Id { get; set; }
    public int Level { get; set; }
  }
}
