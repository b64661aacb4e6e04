/*
 * A debug menu with a see-through background that, while it has focus, drives the animation
 * bridge. On focus in it sets the current room to the gacha room and spawns one character at
 * position 0. On focus out it removes whatever sits at position 0, so each focus cycle adds and
 * removes exactly one spawn.
 */
using System;

using Game;
using Ixtarex.Aspects;
using UserInterface.Bridges.Animation;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.Background;

namespace UserInterface.Menus
{
    using Menus = global::UserInterface.Menus;

    namespace Debug
    {
        public class AnimationSandbox : MenuBase, IFastAccess
        {
            public
                                      AnimationSandbox ()
                                      {
                                        BackgroundType = BackgroundType.SeeThrough;
                                      }

            protected override void
                                      OnFocusIn (Object sender, EventArgs e)
                                      {
                                        base.OnFocusIn (sender, e);

                                        // Base focus handling runs first, then the room is set
                                        // before the spawn call, which uses position 0, the same
                                        // position that OnFocusOut clears.
                                        Root.GetBridge<AnimationBridge>().SetCurrentRoom (RoomTypes.Gacha, true);
                                        Root.GetBridge<AnimationBridge>().SpawnCharacterAt ("crowhag_fire_awk", 0, MorphemeMessage.MessageLostDiscovery);
                                      }


            protected override void
                                      OnFocusOut (Object sender, EventArgs e)
                                      {
                                        base.OnFocusOut (sender, e);

                                        // Only position 0 is cleared here; the room set on focus
                                        // in is left unchanged.
                                        Root.GetBridge<AnimationBridge>().UnspawnCharacterAt (0);
                                      }
        }
    }
}
