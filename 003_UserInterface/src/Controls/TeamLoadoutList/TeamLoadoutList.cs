/*
 * Shows a team as a row of champion portrait slots, by default five, placed at fixed coordinates
 * chosen by the loadout type. The Champions list holds one entry per slot and shares its index
 * with the portrait at that position. SetLoadout, AddChampionAt and RemoveChampion write both the
 * list entry and the portrait, then forward the change through ItemDataMethod. ItemDataHandler
 * refills portraits from Champions, but only while the list is on stage. For a player team, slots
 * 1 to 3 that fall beyond the item count get lock icons in a back layer, and tapping one raises
 * EmptyItemTap.
 */
namespace UserInterface.Controls.TeamLoadoutList
{
	using System;
	using System.Collections.Generic;
	using Ixtarex.Util;
	using Ixtarex.Engine.UI.Controls;
	using Ixtarex.Engine.UI.Controls.List;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Engine.UI.Flash.Geom;
	using Ixtarex.Aspects;
	using UserInterface.Assets;
	using UserInterface.Components;
	using UserInterface.Bridges.PlayerProfile.VO;
	using UserInterface.Controls.CommonMisc;
	using UserInterface.Controls.ChampionPortraitItem;

	public class TeamLoadoutList : DragDropList, IFastAccess
	{
		private LoadoutTypes _type = LoadoutTypes.PlayerTeam;
		private int _teamBattleRating;

		public event ItemTapDelegate EmptyItemTap;

		protected Sprite mc_locks;

		/// <summary>
		/// Setting the count reruns layout and lock drawing; DrawLocks adds new lock sprites to
		/// mc_locks on every set.
		/// </summary>
		public new int ItemCount
		{
			get
			{
				return base.ItemCount;
			}
			set
			{
				base.ItemCount = value;
				RefreshItemsLayout();
				DrawLocks();
			}
		}

		public LoadoutTypes Type
		{
			get
			{
				return _type;
			}
			set
			{
				_type = value;
				RefreshItemsLayout();
			}
		}

		/// <summary>
		/// The getter rebuilds the sum from Champions, so a value written through the setter is
		/// replaced on the next read.
		/// </summary>
		public int TeamBattleRating
		{
			get
			{
				RecountTeamBattleRating();
				return _teamBattleRating;
			}
			set
			{
				_teamBattleRating = value;
			}
		}

		/// <summary>
		/// Null entries mark empty slots.
		/// </summary>
		public List<ChampionVO> Champions
		{
			get;
			protected set;
		}

		public bool ShowDebugName
		{
			get;
			set;
		}

		public ItemDataDelegate ItemDataMethod
		{
			get;
			set;
		}

		public TeamLoadoutList() : this(null)
		{
		}

		public TeamLoadoutList(Type itemType) : base(itemType)
		{
			InitMembers();
		}

		/// <summary>
		/// CreateItemFunction is assigned before ItemCount, so the items created for the count of 5
		/// can be built by ItemCreationHandler.
		/// </summary>
		protected virtual void InitMembers()
		{
			this.CreateItemFunction = new ListView.CreateItemDelegate(this.ItemCreationHandler);
			this.AddedToStage += AddedToStageHandler;

			ResetChampionList();
			// mc_locks is still null here; RefreshItemsLayout checks for that, and DrawLocks draws
			// nothing at a count of 5.
			this.ItemCount = 5;
			DisplayObject item0 = this.GetItem(0) as DisplayObject;
			// Slot 0 is the main slot and is drawn larger.
			item0.ScaleX = item0.ScaleY = 1.25f;

			mc_locks = new Sprite();
			mc_locks.Name = "mc_locks";
			// Child index 0 puts the lock layer behind the portraits.
			this.AddChildAt(mc_locks, 0);
			// Runs again so the layout can set mc_locks.Visible now that the layer exists.
			RefreshItemsLayout();
		}

        /// <summary>
        /// Clear empties the old list in place, so a list passed in earlier through SetLoadout is
        /// emptied as well.
        /// </summary>
        public void ResetChampionList()
		{
			this.Champions?.Clear();
			this.Champions = new List<ChampionVO>(){ null, null, null, null, null };
		}

		protected virtual void AddedToStageHandler(object sender, EventArgs e)
		{
			// The handler unsubscribes itself on first add, and the removal handler does the same.
			// The removal handler subscribes this handler again, so a later stage add rewires ItemData.
			this.AddedToStage -= AddedToStageHandler;
			this.RemovedFromStage += RemovedFromStageHandler;
			this.ItemData += ItemDataHandler;
		}

		protected virtual void RemovedFromStageHandler(object sender, EventArgs e)
		{
			this.RemovedFromStage -= RemovedFromStageHandler;
			this.ItemData -= ItemDataHandler;
			this.AddedToStage += AddedToStageHandler;
		}

		/// <summary>
		/// The loadout is kept by reference, not copied. ClearChampions first empties every
		/// portrait of the previous list, so slots left null need no extra update.
		/// </summary>
		public void SetLoadout(List<ChampionVO> loadout, int capacity = 5)
		{
			this.ClearChampions();
			TeamBattleRating = 0;
			this.Champions = loadout;
			// Pads the caller's own list. For example, 2 champions with capacity 5 gain three
			// nulls at indices 2 to 4; a list already longer than capacity is left as is.
			for (int i = this.Champions.Count; i < capacity; ++i)
			{
				this.Champions.Add(null);
			}
			for (int i = 0; i < this.Champions.Count; ++i)
			{
				if (Champions[i] != null)
				{
					ChampionPortraitItem item = this.GetItem(i) as ChampionPortraitItem;
					item.ChampionVO = this.Champions[i];
					ListViewItemEventArgs childArgs = new ListViewItemEventArgs(i);
					childArgs.DisplayItem = item;

					this.ItemDataMethod?.Invoke(this, childArgs);
				}
			}
		}

		/// <summary>
		/// Fills the first null slot and returns its index, or -1 when every slot is taken.
		/// </summary>
		public int AddChampion(ChampionVO champion)
		{
			for (int i = 0; i < this.Champions.Count; ++i)
			{
				if (this.Champions[i] == null)
				{
					return AddChampionAt(champion, i);
				}
			}
			return -1;
		}

		/// <summary>
		/// Any champion already in the slot is overwritten without being returned.
		/// </summary>
		public int AddChampionAt(ChampionVO champion, int index)
		{
			if (this.Champions.Count <= index)
				return -1;

			this.Champions[index] = champion;

			ChampionPortraitItem item = this.GetItem(index) as ChampionPortraitItem;
			item.ChampionVO = champion;
			ListViewItemEventArgs childArgs = new ListViewItemEventArgs(index);
			childArgs.DisplayItem = item;

			this.ItemDataMethod?.Invoke(this, childArgs);

			return index;
		}

		/// <summary>
		/// Returns the previous occupant, or null if the index is out of range or the slot was
		/// empty; the portrait is still reset and ItemDataMethod still runs.
		/// </summary>
		public ChampionVO RemoveChampion(int index)
		{
			if (index < 0 || index >= this.Champions.Count)
				return null;

			ChampionVO champion = this.Champions[index];

			ChampionPortraitItem item = this.GetItem(index) as ChampionPortraitItem;
			item.ChampionVO = null;
			this.Champions[index] = null;
			ListViewItemEventArgs childArgs = new ListViewItemEventArgs(index);
			childArgs.DisplayItem = item;

			this.ItemDataMethod?.Invoke(this, childArgs);

			return champion;
		}

		public int RemoveChampion(ChampionVO champion)
		{
			// Matches on UniqueID; when nothing matches, the index is -1 and the range check in
			// RemoveChampion turns the call into a no-op.
			int index = this.Champions.FindIndex(cell => cell != null && cell.UniqueID == champion.UniqueID);
			this.RemoveChampion(index);
			return index;
		}

		public void ClearChampions()
		{
			for (int i = 0; i < this.Champions.Count; ++i)
			{
				this.RemoveChampion(i);
			}
		}

		/// <summary>
		/// Converts a slot index into a position that counts only filled slots. For example, with
		/// [A, null, B], index 2 gives 2 - 1 = 1. The slot at the index is not itself checked.
		/// </summary>
		public int GetActiveIndex(int index)
		{
			if (index < 0 || index >= this.Champions.Count)
				return -1;

			int activeIndex = index;

			for (int i = 0; i < index; ++i)
			{
				if (this.Champions[i] == null)
				{
					--activeIndex;
				}
			}

			return activeIndex;
		}

		public List<ChampionPortraitItem> GetAllItems()
		{
			List<ChampionPortraitItem> items = new List<ChampionPortraitItem>();

			for (int i = 0; i < this.ItemCount; ++i)
			{
				ChampionPortraitItem item = this.GetItem(i);
				items.Add(item);
			}

			return items;
		}

		/// <summary>
		/// With no item type, a plain ChampionPortraitItem is created; otherwise the result is
		/// cast, and it becomes null if the type is not a ChampionPortraitItem.
		/// </summary>
		protected virtual DisplayObject ItemCreationHandler(int itemIndex, object[] args)
		{
			ChampionPortraitItem item = null;
			if (this.ItemType != null)
			{
				item = SuperActivator.CreateInstance(this.ItemType) as ChampionPortraitItem;
			}
			else
			{
				item = new ChampionPortraitItem();
			}
			item.Name = "item_" + itemIndex;
			
			return item;
		}

		/// <summary>
		/// Subscribed only between AddedToStage and RemovedFromStage. An index past the end of
		/// Champions shows an empty portrait.
		/// </summary>
		private void ItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			ChampionPortraitItem item = e.DisplayItem as ChampionPortraitItem;
			item.ChampionVO = e.ItemIndex < Champions.Count ? Champions[e.ItemIndex] : null;
			item.SfxTouchEnd = "";
			if (_type == LoadoutTypes.NPCTeam)
			{
				item.MobaIconVisible = false;
			}
			item.ShowDebugName = this.ShowDebugName;

			this.ItemDataMethod?.Invoke(sender, e);
		}

		/// <summary>
		/// Each of slots 1 to 3 at or past the count gets a lock. For example, an item count of 2
		/// locks slots 2 and 3.
		/// </summary>
		protected virtual void DrawLocks()
		{
			if (this.Type != LoadoutTypes.PlayerTeam)
				return;

			if (this.itemCount < 2)
				DrawLock(1);
			if (this.itemCount < 3)
				DrawLock(2);
			if (this.itemCount < 4)
				DrawLock(3);
		}

		private void DrawLock(int itemIndex)
		{
			ChampionPortraitItem portrait = this.GetItem(itemIndex);

			LockedSlot lockSlot = new LockedSlot(uiHeroPortrait.portrait_locked);
			lockSlot.ScaleX = 0.75f;
			lockSlot.ScaleY = 0.75f;
			this.mc_locks.AddChild(lockSlot);

			// The bounds are taken in the list's own coordinates, and the lock is centred on them.
			Rectangle rect = portrait.GetBounds(this);
			lockSlot.X = rect.Center.X - lockSlot.Width * 0.5f;
			lockSlot.Y = rect.Center.Y - lockSlot.Height * 0.5f;
			// Stores the slot number so the tap handler can report which slot was tapped.
			lockSlot.ItemIndex = itemIndex;
			lockSlot.TouchTap += OnEmptyItemTap;
		}

		private class LockedSlot : BitmapBase
		{
			public int ItemIndex;

			public LockedSlot(string img) : base(img)
			{
			}
		}

		/// <summary>
		/// CurrentTarget is the lock, because the handler is attached to each lock. The event
		/// carries the lock as DisplayItem rather than a portrait.
		/// </summary>
		private void OnEmptyItemTap(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
			// find target
			LockedSlot lockedSlot = touchEvent.CurrentTarget as LockedSlot;

			// trigger event
			ListViewItemEventArgs eventArgs = new ListViewItemEventArgs(lockedSlot.ItemIndex);
			eventArgs.DisplayItem = lockedSlot;
			this.EmptyItemTap?.Invoke(this, eventArgs);
		}

		/// <summary>
		/// Only slots 0 to 3 are placed, except in the five-item player layout. In the other cases
		/// slot 4 keeps whatever position it already had.
		/// </summary>
		protected virtual void RefreshItemsLayout()
		{
			switch (_type)
			{
				case LoadoutTypes.PlayerTeam:
					ChampionPortraitItem item0 = this.GetItem(0) as ChampionPortraitItem;
					item0.X = 260;
					item0.Y = 230;
					item0.IsMainSelected = true;

					// With five items, the side column runs from y -100 in steps of 220; otherwise
					// three items start at 0 in steps of 225.
					if (this.ItemCount == 5)
					{
						DisplayObject item1 = this.GetItem(1) as DisplayObject;
						item1.X = 0;
						item1.Y = -100;

						DisplayObject item2 = this.GetItem(2) as DisplayObject;
						item2.X = 0;
						item2.Y = 120;

						DisplayObject item3 = this.GetItem(3) as DisplayObject;
						item3.X = 0;
						item3.Y = 340;

						DisplayObject item4 = this.GetItem(4) as DisplayObject;
						item4.X = 0;
						item4.Y = 560;
					}
					else
					{
						DisplayObject item1 = this.GetItem(1) as DisplayObject;
						item1.X = 0;
						item1.Y = 0;

						DisplayObject item2 = this.GetItem(2) as DisplayObject;
						item2.X = 0;
						item2.Y = 225;

						DisplayObject item3 = this.GetItem(3) as DisplayObject;
						item3.X = 0;
						item3.Y = 450;
					}

					if (mc_locks != null)
					{
						mc_locks.Visible = true;
					}

					break;
				// This is the player layout mirrored: the main slot moves to x 0 and the column to
				// x 245.
				case LoadoutTypes.NPCTeam:
					ChampionPortraitItem npcItem0 = this.GetItem(0) as ChampionPortraitItem;
					npcItem0.X = 0;
					npcItem0.Y = 230;
					npcItem0.IsMainSelected = true;

					DisplayObject npcItem1 = this.GetItem(1) as DisplayObject;
					npcItem1.X = 245;
					npcItem1.Y = 0;

					DisplayObject npcItem2 = this.GetItem(2) as DisplayObject;
					npcItem2.X = 245;
					npcItem2.Y = 225;

					DisplayObject npcItem3 = this.GetItem(3) as DisplayObject;
					npcItem3.X = 245;
					npcItem3.Y = 450;

					if (mc_locks != null)
					{
						mc_locks.Visible = false;
					}
					break;
				// Every other type puts the main slot at the top, one slot to each side and one
				// below, with no slot marked as main.
				default:
					ChampionPortraitItem item0Def = this.GetItem(0) as ChampionPortraitItem;
					item0Def.X = 9.0f;
					item0Def.Y = -98.0f;
					item0Def.IsMainSelected = false;

					DisplayObject item1Def = this.GetItem(1) as DisplayObject;
					item1Def.X = -230;
					item1Def.Y = 0;

					DisplayObject item2Def = this.GetItem(2) as DisplayObject;
					item2Def.X = 230;
					item2Def.Y = 0;

					DisplayObject item3Def = this.GetItem(3) as DisplayObject;
					item3Def.X = 0;
					item3Def.Y = 140;

					if (mc_locks != null)
					{
						mc_locks.Visible = false;
					}
					break;
			}
		}

		/// <summary>
		/// Returns null when the index is out of range or the child is not a portrait. Most callers
		/// use the result without a check, so they rely on the index being within ItemCount.
		/// </summary>
		public ChampionPortraitItem GetItem(int index)
		{
			if (IsIndexOutOfRange(index))
				return null;

			return this.holder.GetChildAt(index) as ChampionPortraitItem;
		}

		/// <summary>
		/// Adds BattleRating over the filled slots only, so an empty team sums to 0.
		/// </summary>
		private void RecountTeamBattleRating()
		{
			_teamBattleRating = 0;
			for (int i = 0; i < Champions.Count; ++i)
			{
				if (Champions[i] != null)
				{
					_teamBattleRating += Champions[i].BattleRating;
				}
			}
		}

		/// <summary>
		/// Uses the same search as AddChampion, but leaves the slot unchanged.
		/// </summary>
		public int GetFirstEmptySlot()
		{
			for (int i = 0; i < Champions.Count; ++i)
			{
				if (Champions[i] == null)
				{
					return i;
				}
			}
			return -1;
		}
	}
}
