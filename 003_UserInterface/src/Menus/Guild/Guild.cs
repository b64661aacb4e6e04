/*
 * Builds the guild menu with two mode buttons, one leading to guild creation and one to joining a
 * guild. Init creates both buttons, places them at Alpha 0 and registers the join button as a
 * tutorial target. OnPush then slides and fades the buttons into view. Touch handlers are attached
 * only while the menu has focus, and each pushes the matching menu type onto MenuStack. Destroy
 * removes the tutorial target that Init registered.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Menus.Main.Controls;
using UserInterface.Utilities;

namespace UserInterface.Menus.Guild
{
    internal class Guild : MenuBase
    {
        ModeButton btn_join;
        ModeButton btn_create;

        public Guild()
        {
            Name = "menu_guild";
            TitleStrId = "guild.guild";
            ViewId = "menu_guild";
        }

        protected override void Init()
        {
            base.Init();

            // Join guild button
            btn_join = new ModeButton(Assets.menuGuild.guild_button_join);
            btn_join.Name = "btn_join";
            btn_join.X = 1080;
            btn_join.Y = 250;
            btn_join.AssetTfLabel.Y = 550;
            btn_join.AssetTfDesc.Y = 680;
            btn_join.AssetTfLabel.Filters = TextColors.GetShadowByColor(4547504u, 3);
            btn_join.LabelID = "guild.join_guild_title";
            btn_join.AssetTfDesc.TextColor = 9869556u;
            btn_join.DescriptionStringID = "guild.join_guild_desc";
            btn_join.AssetLock.X = 300;
            btn_join.AssetRedDot.X = 580;
            btn_join.AssetTfDisabled.X = 55;
            btn_join.AssetTfDisabled.Y = 495;
            btn_join.AssetTfDisabled.Height = 200;
            btn_join.AssetTfDisabled.Multiline = true;
            btn_join.Alpha = 0;
            AddChild(btn_join);

            // Create guild button
            btn_create = new ModeButton(Assets.menuGuild.guild_button_create);
            btn_create.Name = "btn_create";
            btn_create.X = 380;
            btn_create.Y = 250;
            btn_create.AssetTfLabel.Y = 550;
            btn_create.AssetTfDesc.Y = 680;
            btn_create.AssetTfLabel.Filters = TextColors.GetShadowByColor(4547504u, 3);
            btn_create.LabelID = "guild.create_guild_button";
            btn_create.AssetTfDesc.TextColor = 9869556u;
            btn_create.DescriptionStringID = "guild.create_guild_desc";
            btn_create.AssetLock.X = 300;
            btn_create.AssetTfDisabled.X = 55;
            btn_create.AssetTfDisabled.Y = 495;
            btn_create.AssetTfDisabled.Height = 200;
            btn_create.AssetTfDisabled.Multiline = true;
            btn_create.Alpha = 0;
            AddChild(btn_create);


            // This key must match the one passed to UnregisterTarget in Destroy, or the target
            // stays registered after the menu is gone.
            TutorialBridgeRef.RegisterTarget("guild_join_button_menu", btn_join, 0, 0, null);
        }

        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            // Each += here is paired with a -= in UnregisterFocusedListeners. Dropping either side
            // would leave a handler firing while the menu is unfocused, or stack duplicate
            // handlers when it regains focus.
            btn_create.TouchEnd += CreateTouchEndHandler;
            btn_join.TouchEnd += JoinTouchEndHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

            btn_create.TouchEnd -= CreateTouchEndHandler;
            btn_join.TouchEnd -= JoinTouchEndHandler;
        }

        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);

            // Both tweens use linear easing and the same duration of 200, so the two buttons
            // finish moving and fading together.
            TweenMax.To(btn_create, 200, new { Ease = new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Ixtarex.Engine.UI.Animation.Easing.Linear.EaseNone), X = 390, Alpha = 100 });
            TweenMax.To(btn_join, 200, new { Ease = new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Ixtarex.Engine.UI.Animation.Easing.Linear.EaseNone), X = 1070, Alpha = 100 });
        }

        protected override void Destroy()
        {
            base.Destroy();

            TutorialBridgeRef.UnregisterTarget("guild_join_button_menu");
        }

        /// <summary>
        /// Both handlers ignore the touch details and only push a menu type onto MenuStack, with a
        /// null second argument.
        /// </summary>
        void CreateTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            MenuStack.Push(typeof(CreateGuild), null);
        }

        void JoinTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            MenuStack.Push(typeof(JoinGuild), null);
        }
    }
}
