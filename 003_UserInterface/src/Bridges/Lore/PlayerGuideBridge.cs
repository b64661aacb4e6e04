/*
 * Exposes the global player guide topics to the UI by count and by index. The component is fetched
 * from the stage's world on each property read and is not cached.
 */
using System.Linq;
using Game;
using Ixtarex.Engine;
using UserInterface.Managers;

namespace UserInterface.Bridges.Lore
{
    public class PlayerGuideBridge : Bridge
    {
        private PlayerGuideComponent PlayerGuideComponent
        {
            get { return Stage.World.GetGlobalComponent<PlayerGuideComponent>(); }
        }

        public PlayerGuideBridge(RootManager root) : base(root)
        {
        }

        public int GetGuideTopicsCount()
        {
            return PlayerGuideComponent.Topics.Count;
        }

        public PlayerGuideComponent.PlayerGuideTopic GetGuideTopicByIndex(int index)
        {
            // An index outside the topics gives the element type's default instead of throwing.
            return PlayerGuideComponent.Topics.ElementAtOrDefault(index);
        }


    }
}
