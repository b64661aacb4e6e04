/*
 * Lays out the gacha result effects in a grid for viewing, and keeps a VFXPool for an effect path
 * that can be swapped through VFXPath. Setting VFXPath replaces the pool child at once, including
 * from the constructor before Init runs. Init loads each effect from the gacha folder with the
 * Keep release mode, loops it, and places it by its list and by its position within the list.
 * Stage_TouchTap places looping pool instances at a touch point with a cycling X rotation, and
 * TweenCompleteHandler returns a tweened instance to the pool.
 */
using System;
using UserInterface.Assets;
using UserInterface.Components;
using Ixtarex.Engine.UI.VFX;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Controls.CommonButtons;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine;
using UserInterface.Managers;
using Ixtarex.Aspects;

namespace UserInterface.Menus.Debug
{
    public class VFXDemoMenu : MenuBase
    {
        private string _vfxPath;

        public string VFXPath
        {
            get { return _vfxPath; }
            set { _vfxPath = value; RebuildVFXPool(); }
        }

        /// <summary>
        /// Quarter-turn counter for Stage_TouchTap, kept in the range 0 to 3.
        /// </summary>
        private int rotation = 0;

        private VFXPool vfxPool;

        public float VFXUniformScale { get; set; }

        public VFXDemoMenu()
        {
            Name = "menu_vfxDemo";

            Push += VFXDemo_Push;

            Pop += VFXDemo_Pop;

            VFXPath = "3d/VFX/menus/hud/vfx_menus_hud_button_refresh_attack.bdae";


            // This value is read when effects are created, so changing it later leaves existing
            // instances at their old scale.
            VFXUniformScale = 100;
        }

        protected override void Init()
        {
            base.Init();

            String[] dList = new string[] { 
                                              "vfx_menus_gacha_result_element_dark", 
                                              "vfx_menus_gacha_result_element_fire", 
                                              "vfx_menus_gacha_result_element_light", 
                                              "vfx_menus_gacha_result_element_nature", 
                                              "vfx_menus_gacha_result_element_water", 
                                              "vfx_menus_gacha_result_element_neutral" };
            String[] sList = new string[] { 
                                              "vfx_menus_gacha_result_skill_dark", 
                                              "vfx_menus_gacha_result_skill_fire", 
                                              "vfx_menus_gacha_result_skill_light", 
                                              "vfx_menus_gacha_result_skill_nature", 
                                              "vfx_menus_gacha_result_skill_water"};
            String[] starList = new string[] { "vfx_menus_gacha_result_star_normal", "vfx_menus_gacha_result_star_weak" };
            String[] stList = new string[] { "vfx_menus_gacha_result_strength_blue", "vfx_menus_gacha_result_strength_green", "vfx_menus_gacha_result_strength_grey", "vfx_menus_gacha_result_strength_orange", "vfx_menus_gacha_result_strength_purple" };

            // The outer index picks the column: element, skill, strength and star effects, in that
            // order.
            string[][] allList = new string[][] { dList,sList,stList,starList };

            WorldDisplay container = new WorldDisplay();
            container.Name = "mc_vfxHolder";
            AddChild(container);
            for (int j = 0; j < allList.Length; j++)
            {
                for (int i = 0; i < allList[j].Length; i++)
                {
                    // The file path is the folder prefix plus the name plus .bdae, and the bare
                    // name becomes the display name.
                    VFX boss_trail = Root.VfxManager.GetInstance("3d/VFX/menus/gacha/" + allList[j][i] + ".bdae", VFXManager.ReleaseMode.Keep);
                    boss_trail.Name = allList[j][i];
                    // Example: the third skill effect has j 1 and i 2, which gives X 400 and Y 200
                    // + 2 * 200 = 600.
                    switch (j)
                    {
                        case 0:
                            boss_trail.X = 200;
                            break;
                        case 1:
                            boss_trail.X = 400;
                            break;
                        case 2:
                            boss_trail.X = 900;
                            break;
                        case 3:
                            boss_trail.X = 1400;
                            break;
                        default:
                            break;
                    }
                    boss_trail.Y = 200 + i * 200;
                    boss_trail.Loop = true;
                    boss_trail.UniformScale = VFXUniformScale;
                    container.AddChild(boss_trail);
                }
            }
        }

        private void VFXDemo_Push(object sender, Ixtarex.Engine.UI.Controls.MenuEventArgs e)
        {
            
        }

        private void VFXDemo_Pop(object sender, EventArgs e)
        {
            
        }


        private void Stage_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            //  添加一个新的实例
            VFX vfx = vfxPool.GetInstance();
            vfx.X = touchEvent.StagePos.X;
            vfx.Y = touchEvent.StagePos.Y;
            vfx.Loop = true;
            vfx.UniformScale = VFXUniformScale;
            // Rotation goes 0, 90, 180 and 270 degrees over four taps, then the counter wraps back
            // to 0.
            vfx.RotationX = 90 * rotation;
            rotation++;
            if (rotation > 3)
            {
                rotation = 0;
            }
        }

        private void TweenCompleteHandler(Object sender)
        {
            // Assumes the sender is a Tween whose Target is an instance taken from the current
            // pool.
            Tween tween = sender as Tween;
            tween.Complete -= TweenCompleteHandler;
            vfxPool.ReleaseInstance(tween.Target as VFX);
        }

        private void RebuildVFXPool()
        {
            if (vfxPool != null)
            {
                // The old pool is detached before it is replaced, so only one pool stays in the
                // menu.
                RemoveChild(vfxPool);
            }
            vfxPool = new VFXPool(_vfxPath, 1, false);
            vfxPool.Name = "vfxPool";
            AddChild(vfxPool);
        }
    }
}
