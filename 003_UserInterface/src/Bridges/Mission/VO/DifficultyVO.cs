/*
 * Describes one difficulty option of a mission, copied from DifficultyData, plus a champion
 * loadout list that is filled on demand. The first read of LoadoutVO asks GameplayBridge to fill
 * this object, so Root must be set before then.
 */
using System.Collections.Generic;
using Game;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Managers;

namespace UserInterface.Bridges.Mission.VO
{
    public class DifficultyVO: VariableObject
    {
        public RootManager Root { get; set; }
        private List<ChampionVO> _loadoutVO;
        public List<ChampionVO> LoadoutVO
        {
            get
            {
                // If the fill still leaves the field null, each read returns a new empty list and
                // the fill is tried again on the next read.
                if (_loadoutVO == null)
                {
                    var gameplayBridge = Root.GetBridge<GameplayBridge>();
                    gameplayBridge.FillDifficultyChampionVO(this);
                    
                }
                return _loadoutVO ?? new List<ChampionVO>();
            }
            set { _loadoutVO = value; }
        }
        
        public string Type { get; set; }
        public StageType StageType { get; set; }
        public Difficulty Level { get; set; }
        public string EnergyId { get; set; }
        public int EnergyQty { get; set; }
        public int Capacity { get; set; }
        public string LootTableGroup { get; set; }
        public string MenuLoadout { get; set; }
        public string TipStrID { get; set; }
        public List<LoadoutData> Loadout { get; set; }

        public DifficultyVO(RootManager root, DifficultyData data)
        {
            Root = root;
            
            // With null data only Root is set. TipStrID is not set here in either case.
            if (data != null)
            {
                Type = data.Type;
                Level = data.Level;
                EnergyId = data.EnergyId;
                EnergyQty = data.EnergyQty;
                LootTableGroup = data.LootTableGroup;
                MenuLoadout = data.MenuLoadout;
                Capacity = data.Capacity;
                Loadout = data.Loadouts;

                // An energy cost marks a regular stage; e.g. EnergyQty 0 gives Rewards, and so
                // does a negative value.
                this.StageType = data.EnergyQty > 0 ? StageType.Regular : StageType.Rewards;
            }
        }
    }
}
