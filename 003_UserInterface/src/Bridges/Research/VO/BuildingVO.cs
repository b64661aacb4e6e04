/*
 * Holds a snapshot of one research building for the UI. It copies the id, type, levels and name
 * from a Building, and for hero or player buildings it also copies their element and stat from the
 * subclass. The bridge fills in CurrentLevel and LockingBuildingId after construction.
 */
using System.Collections.Generic;
using Game;

namespace UserInterface.Bridges.Research.VO
{
  public class BuildingVO : VariableObject
  {
    public string                  Id { get; private set;} 
    public BuildingType            Type { get; private set; }
    public List<BuildingLevel> Levels { get; private set; }

    public int                     CurrentLevel { get; set; }
    

    public string NameStrId { get; set; }
    
    public string LockingBuildingId { get; set; } = "unassigned";
    // PlayerBuilding
    public PlayerStats.Type PlayerStat { get; private set; } = PlayerStats.Type.None;

    // HeroBuilding
    public Element Element { get; private set; } = Element.None;
    public Stats.Type ChampionStat { get; private set; } = Stats.Type.None;
    
    public BuildingVO(Building instance)
    {
      // A null building leaves every property at its default, so Id and Levels stay null.
      if (instance == null)
        return;

      Id = instance.Id;
      Type = instance.Type;
      Levels = instance.Levels;
      NameStrId = instance.Name;
      
      switch (Type)
      {
        case BuildingType.Hero:
          HeroBuilding hero = instance as HeroBuilding;
          Element = hero.Element;
          ChampionStat = hero.Stat;
          break;            
        case BuildingType.Player:
          PlayerBuilding player = instance as PlayerBuilding;
          PlayerStat = player.Stat;
          break;
      }
      
    }

    /// <summary>
    /// Returns the hero or player stat as its enum name, and an empty string for any other building
    /// type.
    /// </summary>
    public string GetStat()
    {
      switch (Type)
      {
        case BuildingType.Hero:
          return ChampionStat.ToString();
        
        case BuildingType.Player:
          return PlayerStat.ToString();
      }
      return "";
    }
  }
}
