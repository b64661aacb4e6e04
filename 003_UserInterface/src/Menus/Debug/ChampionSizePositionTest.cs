/*
 * Debug menu that stages three champions in the inventory room for checking their size and
 * position. Init fetches the animation bridge, which OnFocusIn relies on, and Destroy releases it.
 * On each focus the room and its background are set first, then slots 0, 1 and 2 each get one base
 * effect and one character.
 */
using System;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Util;
using UserInterface.Controls;
using UserInterface.Bridges.Animation;
using UserInterface.Components;

namespace UserInterface.Menus.Debug
{
    public class ChampionSizePositionTest : MenuBase
    {
        private AnimationBridge _animationBridge;

        public ChampionSizePositionTest()
            : base()
        {
            Name = "menu_championSizePositionTest";
            TitleStrId = "Champion Position Test";
            BackgroundType = UserInterface.Controls.Background.BackgroundType.SeeThrough;
        }

        protected override void Init()
        {
            base.Init();

            // The bridge is stored here because OnFocusIn uses it without a null check, so Init
            // must run before the menu gains focus.
            _animationBridge = Root.GetBridge<AnimationBridge>();
        }

        protected override void Destroy()
        {
            base.Destroy();

            _animationBridge = null;
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            _animationBridge.SetCurrentRoom(RoomTypes.Inventory, true);
            _animationBridge.Room.BackgroundType = MainMenuRoomComponent.RoomBackgroundType.Global;
            _animationBridge.Room.ChangeBackgroundScene("default");

            
            // The effect spawn tasks are handed to FireAndForgetTask and not awaited here, so the
            // character spawns below start without waiting for the effects.
            MoreAsync.FireAndForgetTask(_animationBridge.SpawnVFXAt(0, "3d/Menus/Inventory/inventory_base.bdae"));
            MoreAsync.FireAndForgetTask(_animationBridge.SpawnVFXAt(1, "3d/Menus/Inventory/inventory_base.bdae"));
            MoreAsync.FireAndForgetTask(_animationBridge.SpawnVFXAt(2, "3d/Menus/Inventory/inventory_base.bdae"));
            _animationBridge.SpawnCharacterAt("archangel_fire", 0);
            _animationBridge.SpawnCharacterAt("rollerderby_water", 1);
            _animationBridge.SpawnCharacterAt("dryad_nature", 2);
        }
    }
}
