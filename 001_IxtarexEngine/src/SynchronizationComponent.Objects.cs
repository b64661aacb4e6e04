// The part of the partial SynchronizationComponent that the other two files call and do not hold (AddNewObjects).
using System.Collections;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	public partial class SynchronizationComponent
	{
		/// <summary>
		/// Binds the server's objects to the client's: each creation setting names its object by parent and name;
		/// an object of that name under that parent takes the network id, else it is created.
		/// </summary>
		private void AddNewObjects(IList toAdd)
		{
			foreach (KeyValuePair<int, GameObjectCreationSettings> add in toAdd)
			{
				var settings = add.Value;
				var parent = settings.Parent?.Resolve() as GameObject;
				var go = parent?.GetChildByName(settings.Name, false);
				if (go == null)
				{
					if (parent == null)
					{
						continue;
					}
					go = parent.AddChild(settings.Name);
					go.WorldPosition = settings.Position;
					go.WorldRotation = settings.Rotation;
					go.Enabled = !settings.Disabled;
				}

				if (byId.TryGetValue(add.Key, out var previous) && previous != go)
				{
					byGameObject.Remove(previous);
				}
				if (byGameObject.TryGetValue(go, out var previousId) && previousId != add.Key)
				{
					byId.Remove(previousId);
				}
				byId[add.Key] = go;
				byGameObject[go] = add.Key;
				if (NextId <= add.Key)
				{
					NextId = add.Key + 1;
				}
			}
		}
	}
}
