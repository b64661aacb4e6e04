/*
 * Exposes the research buildings held by the world's global ResearchComponent to the UI as
 * BuildingVO objects. Lookups by type and index, or by id, build a fresh VO on every call and take
 * its current level from the player profile. A building with no profile level also gets the id of
 * the building whose level unlocks it. Level-up requests go straight to the profile with the
 * caller's callback. Destroy drops the component reference, so no lookup may run after it.
 */
using System.Collections.Generic;
using System.Linq;
using UserInterface.Bridges.Research.VO;
using Game;
using UserInterface.Managers;

namespace UserInterface.Bridges.Research
{
  public class ResearchBridge : Bridge 
  {
    private ResearchComponent _researchComponent;

    public ResearchBridge(RootManager root) : base(root)
    {
      _researchComponent = Stage.World.GetGlobalComponent<ResearchComponent>();
    }
    
    public override void Destroy()
    {
      base.Destroy();

      _researchComponent = null;
    }
    
    private List<Building> GetBuildingsSorted()
    {
      return _researchComponent.Buildings.Values.OrderBy((Building x) => x.Name).ToList();
    }

    /// <summary>
    /// Keeps the dictionary's enumeration order and builds a new list on each call, so the
    /// positions used by GetBuildingByIndex follow that order.
    /// </summary>
    private List<Building> GetBuildingsByType(BuildingType type)
    {
      return _researchComponent.Buildings.Values.Where((Building x) => x.Type == type).ToList();
    }

    private BuildingVO CreateBuildingVO(Building instance)
    {
      int level;
      // When the id has no profile entry, TryGetValue leaves level at 0, so a locked building
      // shows CurrentLevel 0.
      var locked = !Profile.BuildingLevels.TryGetValue(instance.Id, out level);
      var buildingVo = new BuildingVO(instance)
      {
        CurrentLevel = level
      };

      if (locked)
      {
        buildingVo.LockingBuildingId = GetLockingBuildingId(instance.Id);
      }

      return buildingVo;
    }

    public int GetBuildingCount(BuildingType type)
    {
      var buildings = GetBuildingsByType(type);
      return buildings.Count;

    }
    public BuildingVO GetBuildingByIndex(BuildingType type, int index)
    {
      var buildings = GetBuildingsByType(type);
      
      // An index at or past the count gives null rather than a building.
      if (index >= buildings.Count)
        return null;
      
      return CreateBuildingVO(buildings[index]);
    }

    public BuildingVO GetBuildingByID(string buildingId)
    {
      // An unknown id leaves instance null, so the method returns null.
      _researchComponent.Buildings.TryGetValue(buildingId, out var instance);
      if ( instance == null)
      {
        return null;
      }
      
      return CreateBuildingVO(instance);
    }

    public void LevelUpBuilding(string buildingId, System.Action<ResearchLevelUpResponse> callback)
    {
      Profile.LevelUpBuilding(buildingId, callback);
    }
    
    /// <summary>
    /// Returns the first building, in dictionary order, with any level whose unlock list contains
    /// the id, or UNASSIGNED_ID if none matches.
    /// </summary>
    public string GetLockingBuildingId(string buildingId)
    {
      foreach(var b in _researchComponent.Buildings.Values)
      {
        foreach(var l in b.Levels)
        {
          if (l.BuildingsToUnlock.Contains(buildingId))
            return b.Id;
        }
      }
      return UNASSIGNED_ID;
    }
  }
}
