/*
 * Shows one notification at a time in a banner under the freemium bar: it fills in the text and
 * optional action button, slides the banner in, and slides it out again after four seconds. A tap
 * on the action button or anywhere outside the banner ends it early. All tweens and delayed calls
 * share `_cancellationToken`, so one invoke stops every pending animation and the auto-hide
 * together. `CurrentNotification` is the busy flag: `DisplayNotification` sets it, and it is
 * cleared either by `ClearNotification` with no animation or by `HideEnd` after the slide-out,
 * which then asks `NotificationBridge` to move on through its queue. The `IFastAccess` members map
 * member names to integer tokens for get and set by token.
 */
namespace UserInterface.Controls.NotificationManager
{
	using Assets;
	using Bridges.NotificationBridge;
	using Bridges.Sound;
	using Components;
	using CommonButtons;
	using Ixtarex.Engine;
	using Ixtarex.Engine.UI.Controls;
	using Ixtarex.Engine.UI.Animation;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Engine.UI.Flash.Geom;
	using Ixtarex.Engine.UI.Flash.Text;
	using FreemiumBar;
	using Game;
	using static Game.GameNotificationComponent;
	using Managers;
	using Throbber;
	using Tutorial;
	using Utilities;
	using System;
	using System.Collections.Generic;
	using System.Runtime.CompilerServices;
	using Ixtarex.Engine.UI.Flash;
	
	public class NotificationManager : ContainerBase, Ixtarex.Aspects.IFastAccess
	{
		/// <summary>
		/// Made again for each notification whose name is `BuildingInProgress` or
		/// `FriendlyDuelFinished`, centred on the action button, and removed at the start of the
		/// next `DisplayNotification`.
		/// </summary>
		private TutorialHighlight mc_highlight;

		private SimpleButton btn_action;

		private TextBase tf_notification;

		private BitmapBase mc_background;

		private Sprite mc_mask;

		/// <summary>
		/// Built lazily by `GetMemberToken`, and shared by all instances.
		/// </summary>
		private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

		public Notification CurrentNotification { get; set; }
	
		/// <summary>
		/// True from `DisplayNotification` until `HideEnd` or `ClearNotification` resets
		/// `CurrentNotification`, so it stays true through the slide-out animation.
		/// </summary>
		public bool IsBusy
		{
			get
			{
				return this.CurrentNotification != null;
			}
		}
	
		protected override void Init()
		{
			base.Init();
			base.mc_content.X = 0f;
			// The content starts 100 below the origin, which matches the extra 100 of height given
			// to the mask below.
			base.mc_content.Y = 100f;
			this.mc_background = new BitmapBase(menuPopup.popup_notifications);
			this.mc_background.Name = "mc_background";
			this.mc_background.HitRect = new Rectangle(0f, 0f, 2f, 2f);
			base.mc_content.AddChild(this.mc_background);
			this.tf_notification = new TextBase();
			this.tf_notification.Name = "tf_notification";
			this.tf_notification.X = 50f;
			this.tf_notification.Y = 107f;
			this.tf_notification.Width = 1998f;
			this.tf_notification.FontName = "BebasNeue";
			this.tf_notification.FontSize = 80;
			this.tf_notification.TextColor = 15396086u;
			this.tf_notification.HitRect = new Rectangle(0f, 0f, 2f, 2f);
			base.mc_content.AddChild(this.tf_notification);
			this.btn_action = new SimpleButton(commonButton.btn_large);
			this.btn_action.Name = "btn_action";
			this.btn_action.X = 1300f;
			this.btn_action.Y = 56f;
			this.btn_action.SfxTouchEnd = "sfx_ui_confirm";
			base.mc_content.AddChild(this.btn_action);
			this.mc_mask = new Sprite();
			this.mc_mask.Name = "mc_mask";
			this.mc_mask.Graphics.Clear();
			this.mc_mask.Graphics.BeginFill(Color32.Magenta);
			// The mask is the background's size plus 100 in height and sits at the control's
			// origin, so content moved up by its own height (as `ShowNotification` does) is
			// clipped out of view.
			this.mc_mask.Graphics.DrawRect(0f, 0f, this.mc_background.Width, this.mc_background.Height + 100f);
			// The mask takes no touches, so it cannot catch taps meant for the button.
			this.mc_mask.MouseEnabled = (this.mc_mask.MouseChildren = false);
			this.mc_mask.Graphics.EndFill();
			base.AddChild(this.mc_mask);
			base.mc_content.Mask = this.mc_mask;
		}
	
		protected override void RegisterEventListeners()
		{
			base.RegisterEventListeners();
			this.btn_action.TouchEnd += this.ActionTouchEndHandler;
		}
	
		protected override void UnregisterEventListeners()
		{
			base.UnregisterEventListeners();
			this.btn_action.TouchEnd -= this.ActionTouchEndHandler;
		}
	
		public void ShowNotification()
		{
			base.Show();
			base.mc_content.Alpha = 0f;
			// Places the control just under the freemium bar: 112 lower while the bar is visible,
			// and level with it when hidden.
			base.Y = base.Root.GetControl<FreemiumBar>().Y + (base.Root.GetControl<FreemiumBar>().Visible ? 112 : 0);
			// Moves the content fully above the mask, so the tween to Y = 0 slides it down into
			// view over 300 ms.
			base.mc_content.Y = -this.mc_background.Height;
			Tween.To(base.mc_content, 300f, new
			{
				Alpha = 1,
				Y = 0f
			}, this._cancellationToken);
			// Listens on the whole stage, so a tap outside the banner can dismiss it.
			base.Stage.TouchEnd += this.TouchEndHandler;
		}
	
		private void TouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Taps on the banner or any of its children are ignored here; the button has its own
			// handler.
			if (!DisplayObjectUtilities.IsDisplayObjectChildOf((DisplayObject)touchEvent.Target, this))
			{
				base.Stage.TouchEnd -= this.TouchEndHandler;
				this.ClearNotification();
			}
		}
	
		/// <summary>
		/// The delayed call and the tween both last 300 ms, so `HideEnd` runs once the slide-out
		/// ends; both use the shared token, so `ClearNotification` can cancel them.
		/// </summary>
		public void HideNotification()
		{
			Tween.DelayedCall(300f, new Tween.DelayedDelegate(this.HideEnd), null, this._cancellationToken);
			Tween.To(base.mc_content, 300f, new
			{
				Alpha = 0,
				Y = -this.mc_background.Height
			}, this._cancellationToken);
		}
	
		private void HideEnd(object param)
		{
			// When the control is already detached nothing is reset, so `CurrentNotification`
			// stays set.
			if (base.Stage == null || base.Root == null)
			{
				return;
			}
			base.Stage.TouchEnd -= this.TouchEndHandler;
			base.Hide();
			this.CurrentNotification = null;
			// Clearing `CurrentNotification` before this call lets the bridge pass the next queued
			// notification to a control that is no longer busy.
			base.Root.GetBridge<NotificationBridge>().ResolveNotificationQueue(null);
		}
	
		/// <summary>
		/// Ends the notification at once with no slide-out and without asking the bridge for the
		/// next queued one.
		/// </summary>
		public void ClearNotification()
		{
			if (this.CurrentNotification == null)
			{
				return;
			}
			base.Stage.TouchEnd -= this.TouchEndHandler;
			this.CurrentNotification = null;
			// Invoking the token stops the fade-in, the four-second auto-hide and any slide-out in
			// progress.
			if (!this._cancellationToken.HasBeenInvoked)
			{
				this._cancellationToken.Invoke();
			}
			base.mc_content.Alpha = 0f;
			// The old token stays invoked, so later tweens and delayed calls need a fresh one.
			this._cancellationToken = new TweenCancellationToken();
			base.Hide();
		}
	
		private void ActionTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (this.CurrentNotification == null)
			{
				return;
			}
			if (this.CurrentNotification.ButtonAction == null)
			{
				return;
			}
			// The pending four-second hide is cancelled so it cannot later hide a newer notice.
			if (!this._cancellationToken.HasBeenInvoked)
			{
				this._cancellationToken.Invoke();
			}
			this._cancellationToken = new TweenCancellationToken();
			// A method action runs in place under a throbber transaction; any other action is
			// handed to the bridge as a redirection.
			if (this.CurrentNotification.ButtonAction is ButtonActionMethod)
			{
				base.Root.GetControl<Throbber>().TransactionBegin("NotificationAction", null, true);
				this.CurrentNotification.ButtonAction.DoAction(base.Root.Profile, new Action<UserInterfaceRequestResponse>(this.ActionCallback));
				// Blocks repeat taps while the action is pending; `DisplayNotification` turns the
				// button back on for the next notification.
				this.btn_action.MouseEnabled = false;
				// Starts the 300 ms slide-out with the new token, and `HideEnd` then moves the
				// queue on.
				this.RemoveNotification(null);
				return;
			}
			base.Root.GetBridge<NotificationBridge>().NotificationRedirection(this.CurrentNotification);
			this.RemoveNotification(null);
		}
	
		/// <summary>
		/// Only closes the throbber transaction opened in `ActionTouchEndHandler`; the response is
		/// not read.
		/// </summary>
		private void ActionCallback(UserInterfaceRequestResponse response)
		{
			base.Root.GetControl<Throbber>().TransactionEnd("NotificationAction");
		}
	
		public void DisplayNotification(Notification data)
		{
			// A null argument clears the busy flag and returns without hiding anything already
			// shown.
			this.CurrentNotification = data;
			if (this.CurrentNotification == null)
			{
				return;
			}
			if (this.mc_highlight != null)
			{
				base.mc_content.RemoveChild(this.mc_highlight);
				this.mc_highlight = null;
			}
			if (data.NotifName == Notification.NotificationName.BuildingInProgress)
			{
				this.mc_highlight = new TutorialHighlight();
				this.mc_highlight.Name = "mc_highlight";
				this.mc_highlight.X = this.btn_action.X + this.btn_action.Width * 0.5f;
				this.mc_highlight.Y = this.btn_action.Y + this.btn_action.Height * 0.5f;
				base.mc_content.AddChild(this.mc_highlight);
				this.mc_highlight.Show();
			}
			string text = "";
			if (data.NotifName == Notification.NotificationName.FriendlyDuelFinished)
			{
				this.mc_highlight = new TutorialHighlight();
				this.mc_highlight.Name = "mc_highlight";
				this.mc_highlight.X = this.btn_action.X + this.btn_action.Width * 0.5f;
				this.mc_highlight.Y = this.btn_action.Y + this.btn_action.Height * 0.5f;
				base.mc_content.AddChild(this.mc_highlight);
				this.mc_highlight.Show();
				// Takes the first `int` in `Variables` as the level type; if no case matches,
				// `text` stays empty. `Variables` must not be null, because a `foreach` over null
				// throws.
				switch ((LevelType)this.GetNotificationVariable<int>(this.CurrentNotification.Variables))
				{
				case LevelType.SP_ADVENTURE:
					text = LocalizationManager.FromStringID("notifications.notification_Dungeon");
					break;
				case LevelType.Tower:
					text = LocalizationManager.FromStringID("notifications.notification_Tower");
					break;
				case LevelType.Rivals:
					text = LocalizationManager.FromStringID("notifications.notification_Rivals");
					break;
				case LevelType.Arena:
					text = LocalizationManager.FromStringID("notifications.notification_Arena");
					break;
				case LevelType.MOBA:
					text = LocalizationManager.FromStringID("notifications.notification_MOBA");
					break;
				}
				this.tf_notification.Text = LocalizationManager.ParseStringID(data.TextID, new Dictionary<string, object>
				{
					{
						"LevelType",
						text
					}
				});
			}
			else
			{
				// The whole `TextParams` list is passed as a single format argument.
				this.tf_notification.Text = ((data.TextParams != null && data.TextParams.Count > 0) ? LocalizationManager.ParseStringID(data.TextID, new object[]
				{
					data.TextParams
				}) : LocalizationManager.FromStringID(data.TextID));
			}
			this.btn_action.MouseEnabled = true;
			if (this.CurrentNotification.ButtonAction != null)
			{
				this.btn_action.Visible = true;
				if (this.CurrentNotification.ButtonAction is ButtonActionMethod)
				{
					this.btn_action.LabelID = "menu.common_btn_claim";
				}
				else
				{
					this.btn_action.LabelID = "menu.common_btn_go";
				}
				this.tf_notification.Align = TextFormatAlign.Center;
				this.tf_notification.Width = 1200f;
				// Centres the visible text so its right edge ends 40 left of the button. For
				// example, with the button at X 1300, width 1200 and TextWidth 600: X = 1300 −
				// 1200 + 300 − 40 = 360, so the text covers 660–1260.
				this.tf_notification.X = this.btn_action.X - this.tf_notification.Width + (this.tf_notification.Width - this.tf_notification.TextWidth) * 0.5f - 40f;
			}
			else
			{
				this.btn_action.Visible = false;
				this.tf_notification.Align = TextFormatAlign.Right;
				this.tf_notification.Width = 1998f;
				// With no button, the full-width field is right-aligned across the banner.
				this.tf_notification.X = 25f;
			}
			if (data.NotifName == Notification.NotificationName.BuildingInProgress)
			{
				base.Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_mission_completed");
			}
			else
			{
				base.Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_pop-up_opening");
			}
			this.ShowNotification();
			// Auto-hides after four seconds unless the token is invoked first.
			Tween.DelayedCall(4000f, new Tween.DelayedDelegate(this.RemoveNotification), null, this._cancellationToken);
		}
	
		/// <summary>
		/// Returns the first element of type T in `list`, or default(T) when there is none.
		/// </summary>
		private T GetNotificationVariable<T>(List<object> list)
		{
			foreach (object obj in list)
			{
				if (obj is T)
				{
					return (T)obj;
				}
			}
			return default(T);
		}
	
		private void RemoveNotification(object param)
		{
			this.HideNotification();
		}

		/// <summary>
		/// A non-zero level passes the call to the base class with the level reduced by one; level
		/// 0 addresses this class's own members.
		/// </summary>
		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
			if(level != 0)
			{
				base.SetFastValue(token, level - 1, value);
			}
			else
			{
			switch(token)
			{
				// `IsBusy` has no setter, so a write to its token does nothing.
				case 7:
					break;
				case 1:
					mc_highlight = (TutorialHighlight)value;
					break;
				case 2:
					btn_action = (SimpleButton)value;
					break;
				case 3:
					tf_notification = (TextBase)value;
					break;
				case 4:
					mc_background = (BitmapBase)value;
					break;
				case 5:
					mc_mask = (Sprite)value;
					break;
				case 6:
					CurrentNotification = (Notification)value;
					break;
				default:
					throw new Ixtarex.Aspects.FastAccessException(token);
			}
			}
		}
	
		object Ixtarex.Aspects.IFastAccess.GetFastValue(int token, int level)
		{
			if (level != 0)
			{
				return base.GetFastValue(token, level - 1);
			}
			switch (token)
			{
				case 1:
					return this.mc_highlight;
				case 2:
					return this.btn_action;
				case 3:
					return this.tf_notification;
				case 4:
					return this.mc_background;
				case 5:
					return this.mc_mask;
				case 6:
					return this.CurrentNotification;
				case 7:
					return this.IsBusy;
				default:
					throw new Ixtarex.Aspects.FastAccessException(token);
			}
		}
	
		/// <summary>
		/// Synchronized on a static method locks on the type, so the map is built only once even
		/// when threads race.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected static int GetMemberToken(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
		{
			if(__FastAccessMap == null)
			{
				__FastAccessMap = new System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int>(7)
				{
					[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.NotificationManager.NotificationManager", "mc_highlight")] = 1,
					[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.NotificationManager.NotificationManager", "btn_action")] = 2,
					[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.NotificationManager.NotificationManager", "tf_notification")] = 3,
					[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.NotificationManager.NotificationManager", "mc_background")] = 4,
					[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.NotificationManager.NotificationManager", "mc_mask")] = 5,
					[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.NotificationManager.NotificationManager", "CurrentNotification")] = 6,
					[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.NotificationManager.NotificationManager", "IsBusy")] = 7
				};
			}
			int value;
			if (!__FastAccessMap.TryGetValue(fastTokenKey, out value))
			{
				// Names not found here are looked up in `ContainerBase` with the level raised by
				// one.
				value = ContainerBase.GetMemberToken(fastTokenKey, level + 1);
			}
			else
			{
				// Puts the level in bits 24 and up; for example, `mc_mask` at level 1 gives 5 | (1
				// << 24) = 16777221.
				value |= level << 24;
			}
			return value;
		}
	}
}
