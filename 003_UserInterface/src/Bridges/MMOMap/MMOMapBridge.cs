/*
 * A Bridge subclass that only passes the root manager to the base constructor.
 */
using Game;
using UserInterface.Managers;

namespace UserInterface.Bridges.MMOMap
{
	public  class MMOMapBridge : Bridge
	{
		public MMOMapBridge(RootManager root) : base(root)
		{
			
		}
	}
}
