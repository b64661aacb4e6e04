/*
 * A developer tab that builds a column of large buttons inside its content area and opens a test
 * or sandbox menu for each one pressed. Init looks up three bridges from Root, creates a
 * CheatButtonHolder, adds it to mc_content and creates nine buttons in it. RegisterEventListeners
 * and UnregisterEventListeners attach and detach one TouchEnd handler per button. Each handler
 * pushes its menu type onto Root.MenuStack. Destroy clears mc_content before the base teardown.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;

using UserInterface.Assets;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Menus;
using UserInterface.Menus.Debug;
using UserInterface.Menus.Debug.Sandbox;

namespace UserInterface.Menus.Debug.Cheat {
	/// <summary>
	/// The instance name is fixed in the constructor, while all child controls are built later in
	/// Init.
	/// </summary>
	public class DeveloperTab : ContainerBase, IFastAccess {

		#region Member Variables

		InventoryBridge			_inventoryBridge;
		PlayerProfileBridge		_profileBridge;
		MissionBridge			_missionBridge;

		// Controls

		CheatButtonHolder		mc_buttonHolder;

		SimpleButton			btn_ani2d;
		SimpleButton			btn_ani3d;
		SimpleButton			btn_vfxSandbox;
		SimpleButton			btn_video;
		SimpleButton			btn_sandbox;
		SimpleButton			btn_championSizeTest;
		SimpleButton			btn_loadingHints;
		SimpleButton			btn_bitmapFontTest;
		SimpleButton			btn_pushNotification;

		#endregion

		#region Constructors

		public DeveloperTab()
		{
			Name = "mc_devTab";
		}

		#endregion

		#region ContainerBase Functions

		protected override void Init() {
			base.Init();

			// Each bridge is fetched by its type from Root and kept in a field for the life of the
			// tab.
			_inventoryBridge		= Root.GetBridge<InventoryBridge>();
			_missionBridge			= Root.GetBridge<MissionBridge>();
			_profileBridge			= Root.GetBridge<PlayerProfileBridge>();

			// The holder is created fresh on every Init, so a later Destroy followed by Init gives
			// a new holder rather than reusing the old one.
			mc_buttonHolder			= new CheatButtonHolder();
			mc_buttonHolder.Name	= "mc_buttonHolder";
			// The holder sits at 40, 250 within mc_content, not within the tab itself.
			mc_buttonHolder.X		= 40;
			mc_buttonHolder.Y		= 250;

			mc_content.AddChild(mc_buttonHolder);

			// Each call creates a large button in the holder with the given instance name and
			// label and returns it. The returned button is kept in a field because both listener
			// methods use it.
			btn_ani2d				= mc_buttonHolder.CreateItem(commonButton.btn_large, "btn_ani2d",			"2D Ani Sandbox",		false);
			btn_ani3d				= mc_buttonHolder.CreateItem(commonButton.btn_large, "btn_ani3d",			"3D Ani Sandbox",		false);
			btn_vfxSandbox			= mc_buttonHolder.CreateItem(commonButton.btn_large, "btn_vfxSandbox",	"VFX Sandbox",			false);
			btn_sandbox				= mc_buttonHolder.CreateItem(commonButton.btn_large, "btn_sandbox",		"Sandbox",				false);
			btn_video				= mc_buttonHolder.CreateItem(commonButton.btn_large, "btn_video",			"Video test",			false);
			btn_championSizeTest	= mc_buttonHolder.CreateItem(commonButton.btn_large, "btn_championSizeTest","Champion Size Test",	false);
			btn_loadingHints		= mc_buttonHolder.CreateItem(commonButton.btn_large, "btn_loadingHints",	"Loading Hints",			false);
			btn_bitmapFontTest		= mc_buttonHolder.CreateItem(commonButton.btn_large, "btn_bitmapFontTest", "Bitmap Font",			false);
			btn_pushNotification		= mc_buttonHolder.CreateItem(commonButton.btn_large, "btn_pushNotification", "Push Notification",			false);
		}

		protected override void Destroy() {
			// Clearing mc_content detaches the holder, and with it every button, before the base
			// class tears down the rest of the tab.
			mc_content.RemoveAllChildren();
			base.Destroy();
		}

		/// <summary>
		/// This method uses the button fields set in Init, so Init must have run first or the first
		/// subscription throws a NullReferenceException.
		/// </summary>
		protected override void RegisterEventListeners() {
			base.RegisterEventListeners();

			btn_video.TouchEnd				+= VideoTouchEndHandler;
			btn_ani2d.TouchEnd				+= Ani2dBtnTouchEndHandler;
			btn_ani3d.TouchEnd				+= Ani3dBtnTouchEndHandler;
			btn_vfxSandbox.TouchEnd			+= VfxBtnTouchEndHandler;
			btn_championSizeTest.TouchEnd	+= ChampionSizeBtnTouchEndHandler;
			btn_sandbox.TouchEnd			+= SandboxTouchEndHandler;
			btn_loadingHints.TouchEnd		+= LoadingHintsTouchEndHandler;
			btn_bitmapFontTest.TouchEnd		+= BitmapFontTouchEndHandler;
			btn_pushNotification.TouchEnd	+= PushNotificationTouchEndHandler;
		}

		/// <summary>
		/// Each removal must match an addition in RegisterEventListeners. A button added to one
		/// method without the other is either left unwired or keeps its handler attached.
		/// </summary>
		protected override void UnregisterEventListeners() {
			base.UnregisterEventListeners();

			btn_video.TouchEnd				-= VideoTouchEndHandler;
			btn_ani2d.TouchEnd				-= Ani2dBtnTouchEndHandler;
			btn_ani3d.TouchEnd				-= Ani3dBtnTouchEndHandler;
			btn_vfxSandbox.TouchEnd			-= VfxBtnTouchEndHandler;
			btn_championSizeTest.TouchEnd	-= ChampionSizeBtnTouchEndHandler;
			btn_sandbox.TouchEnd			-= SandboxTouchEndHandler;
			btn_loadingHints.TouchEnd		-= LoadingHintsTouchEndHandler;
			btn_bitmapFontTest.TouchEnd		-= BitmapFontTouchEndHandler;
			btn_pushNotification.TouchEnd	-= PushNotificationTouchEndHandler;
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Every handler ignores its sender and event arguments. It pushes a menu type onto
		/// Root.MenuStack with null as the second argument.
		/// </summary>
		void Ani3dBtnTouchEndHandler(object sender, TouchEventArgs touchEvent) {
			Root.MenuStack.Push(typeof(AnimationSandbox), null);
		}

		void Ani2dBtnTouchEndHandler(object sender, TouchEventArgs touchEvent) {
			Root.MenuStack.Push(typeof(TweenMaxTest), null);
		}

		void VfxBtnTouchEndHandler(object sender, TouchEventArgs touchEvent) {			
			Root.MenuStack.Push(typeof(VFXDemoMenu), null);
		}

		void VideoTouchEndHandler(object sender, TouchEventArgs touchEvent) {
			Root.MenuStack.Push(typeof(MouseEnabledTest), null);
		}

		void ChampionSizeBtnTouchEndHandler(object sender, TouchEventArgs touchEvent) {
			Root.MenuStack.Push(typeof(ChampionSizePositionTest), null);
		}

		void SandboxTouchEndHandler(object sender, TouchEventArgs touchEvent) {
			// Sandbox is also the name of a namespace under UserInterface.Menus.Debug. The type
			// therefore has to be written as Sandbox.Sandbox, because a bare Sandbox here would
			// resolve to that namespace.
			Root.MenuStack.Push(typeof(Sandbox.Sandbox), null);
		}

		void LoadingHintsTouchEndHandler(object sender, TouchEventArgs touchEvent) {
			Root.MenuStack.Push(typeof(LoadingHintsTests), null);
		}

		void BitmapFontTouchEndHandler(object sender, TouchEventArgs touchEvent) {
			Root.MenuStack.Push(typeof(BitmapFontTest), null);
		}

		void PushNotificationTouchEndHandler(object sender, TouchEventArgs touchEvent) {
			Root.MenuStack.Push(typeof(PushNotification), null);
		}

		#endregion

	}

}
