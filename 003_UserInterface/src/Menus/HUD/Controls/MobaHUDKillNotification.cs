/*
 * Shows a stack of kill notifications with the newest at the top and recycles items through a
 * pool. `Push` takes a pooled or new item, fills it, adds it to the content and starts a tween.
 * That tween's completion handler detaches the item, drops it from `list_items` and returns it to
 * the pool. `Push` then re-tweens every visible item to its slot and shrinks older ones.
 */
using System.Collections.Generic;

using Game;

using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Utilities;

using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
namespace UserInterface.Menus.HUD.Controls
{
	internal class MobaHUDKillNotification : ContainerBase
	{
		private List<MobaHUDKillNotificationItem> pool_items = new List<MobaHUDKillNotificationItem>();
		private List<MobaHUDKillNotificationItem> list_items = new List<MobaHUDKillNotificationItem>();

		public MobaHUDKillNotification()
		{
			MouseChildren = false;
			MouseEnabled = false;
		}

		public void Push(CharacterComponent killerCharacter, CharacterComponent victimCharacter, bool killerIsPlayer, bool victimIsPlayer)
		{
			MobaHUDKillNotificationItem item = GetInstance();
			item.RefreshData(killerCharacter, victimCharacter, killerIsPlayer, victimIsPlayer);
			item.Name = "item" + list_items.Count;
			list_items.Add(item);
			mc_content.AddChild(item);

			TweenLite.To(item, 250, new TweenLiteArgs(null, null, null, null, null, null, null, null, null, 0.25f, null, null, null, null, null, 2500, 0, false, false, null, OnItemRemovedHandler));

			// Walks from newest to oldest. `itemY = (Count - i) * 142`, so with three items the
			// newest goes to 0, the next to 142 and the oldest to 284.
			for (int i = list_items.Count; i > 0; i--)
			{
				item = list_items[i - 1];
				float itemY = (list_items.Count - i) * 142;

				// Clears earlier tweens keyed to this item before the new position and scale
				// tweens start.
				TweenMax.KillAllByCancelationToken(item);

				// Only older items still at full scale shrink to 0.9. The newest one stays at
				// scale 1.
				if (i < list_items.Count && item.ScaleX == 1)
				{
					TweenLite.To(item, 200, new TweenLiteArgs(null, null, 0.9f, 0.9f, null, null, null, null, null, null, null, null, null, null, null, 0, 0, false, false, null, null, null, null, null, null, null, null, null, item));
				}
				TweenLite.To(item, 150, new TweenLiteArgs(null, itemY, null, null, null, null, null, null, null, null, null, null, null, null, null, 0, 0, false, false, null, null, null, null, null, null, null, null, null, item));
			}
		}

		private MobaHUDKillNotificationItem GetInstance()
		{
			if (pool_items.Count > 0)
			{
				return pool_items.Pop();
			}
			return new MobaHUDKillNotificationItem();
		}

		private void ReleaseInstance(MobaHUDKillNotificationItem item)
		{
			// Resets every property the tweens change so a reused item starts like a fresh one.
			item.ScaleX = 1;
			item.ScaleY = 1;
			item.Alpha = 1;
			item.Y = 0;
			pool_items.Add(item);
		}

		private void OnItemRemovedHandler(ITween tween, object param)
		{
			// The finished tween's target is the item that `Push` animated.
			MobaHUDKillNotificationItem item = tween.Target as MobaHUDKillNotificationItem;

			TweenMax.KillAllByCancelationToken(item);

			mc_content.RemoveChild(item);
			list_items.Remove(item);
			ReleaseInstance(item);
		}
	}
}
