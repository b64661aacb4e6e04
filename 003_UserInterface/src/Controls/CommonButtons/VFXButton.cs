/*
 * Extends SimpleButton with looping visual effects shown in a holder inside the content container.
 * PlayVFX first releases whatever was playing, then finds a VFX manager and adds a new configured
 * instance to both the holder and a tracking list. It looks for the manager in this order: the
 * stored field, then the method argument, then the RootManager found on Stage by
 * Config.Global.RootName. ReleaseVFX returns the tracked instances to that manager, and Destroy
 * calls it before dropping the holder and manager references.
 */
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.VFX;
using UserInterface.Managers;
using UserInterface.Components.Interfaces;
using Ixtarex.Engine.UI.Flash.Events;

namespace UserInterface.Controls.CommonButtons
{
    public class VFXButton : SimpleButton, IVFXPlayable
    {
        // VFX elements
        protected VFXManager _vfxManager;
        /// <summary>
        /// The holder is created here and attached in the constructor. PlayVFX rebuilds it if
        /// Destroy has nulled it.
        /// </summary>
        protected Ixtarex.Engine.UI.Flash.Media.WorldDisplay mc_vfxHolder = new Ixtarex.Engine.UI.Flash.Media.WorldDisplay();
        /// <summary>
        /// Instances are tracked here so ReleaseVFX can hand each one back to the manager.
        /// </summary>
        protected List<VFX> list_vfxInstances = new List<VFX>();
        public VFXManager VfxManager { get => _vfxManager; set => _vfxManager = value; }

        // ----------------------------------------------------------------------------------
        // Constructor
        // ----------------------------------------------------------------------------------

        public VFXButton() : this("")
        {
        }

        public VFXButton(string background) : this(background, false, true, false)
        {
        }

        public VFXButton(string background, bool isCentered) : this(background, isCentered, true, false)
        {
        }

        public VFXButton(string background, bool isCentered, bool ajustTextfield) : this(background, isCentered, ajustTextfield, false)
        {
        }

        public VFXButton(string background, bool isCentered, bool ajustTextfield, bool useBasicShadow) : base(background, isCentered, ajustTextfield, useBasicShadow)
        {
            // Create VFX Container
            this.mc_content.AddChild(mc_vfxHolder);
            mc_vfxHolder.Name = "mc_vfxHolder";
        }

        // ----------------------------------------------------------------------------------
        // PlayVFX()
        // ----------------------------------------------------------------------------------

        public void PlayVFX(string filename, float posX = 0.0f, float posY = 0.0f, float scale = 100f, float rotationX = 0f, float rotationY = 0f, VFXManager vfxManager = null)
        {
            // Releasing first means a new call replaces the previously played effects rather than
            // stacking on them.
            ReleaseVFX();

            // No vfxManager
            if (_vfxManager == null)
            {
                // if no instance, try to gather from RootManager
                if (vfxManager == null)
                {
                    // When Stage is null or holds no RootManager under that name, the manager
                    // stays null and PlayVFX adds nothing.
                    RootManager _ol = (RootManager)Stage?.GetChildByName(Config.Global.RootName);
                    _vfxManager = _ol?.VfxManager;
                }
                else
                {
                    // The argument is used only while no manager is stored. Once _vfxManager is
                    // set, later arguments are ignored.
                    _vfxManager = vfxManager;
                }
            }

            // No VFX container  = build one
            if (mc_vfxHolder == null)
            {
                mc_vfxHolder = new Ixtarex.Engine.UI.Flash.Media.WorldDisplay();
                mc_vfxHolder.Name = "mc_vfxHolder";
                this.mc_content.AddChild(mc_vfxHolder);
            }

            // if instance, add VFX
            if (_vfxManager != null)
            {
                // The instance is set to loop, so it keeps playing until ReleaseVFX returns it.
                VFX vfx = _vfxManager.GetInstance(filename, VFXManager.ReleaseMode.DELAYED);
                vfx.Name = "mc_instance";
                vfx.UniformScale = scale;
                vfx.Loop = true;
                vfx.X = posX;
                vfx.Y = posY;
                vfx.RotationX = rotationX;
                vfx.RotationY = rotationY;

                // Add to Display List
                mc_vfxHolder.AddChild(vfx);

                // Add to store list
                list_vfxInstances.Add(vfx);
            }
        }

        // ----------------------------------------------------------------------------------
        // ReleaseVFX()
        // ----------------------------------------------------------------------------------

        public void ReleaseVFX()
        {
            // if no instance, try to gather from RootManager
            if (_vfxManager == null)
            {
                RootManager _ol = (RootManager)Stage?.GetChildByName(Config.Global.RootName);
                _vfxManager = _ol?.VfxManager;
            }

            // Return all VFX Instance to its VFX Manager
            if (_vfxManager != null)
            {
                // The list is cleared and the holder emptied only when a manager was resolved.
                // Without one, both are left as they were.
                foreach (VFX vfxInstance in list_vfxInstances)
                {
                    _vfxManager.ReleaseInstance(vfxInstance);
                }
                // clear cache
                list_vfxInstances.Clear();

                // Remove instance from display list
                mc_vfxHolder?.RemoveAllChildren();
            }
        }

        // ----------------------------------------------------------------------------------
        // Destroy()
        // ----------------------------------------------------------------------------------

        protected override void Destroy()
        {
            // Return looping instances to the manager
            ReleaseVFX();

            // Remove from Stage
            mc_vfxHolder?.Parent?.RemoveChild(mc_vfxHolder);

            // Remove eventlisteners
            mc_vfxHolder?.Dispose();

            // Clear all references
            mc_vfxHolder = null;
            // Both references are cleared only after ReleaseVFX, because that call needs the
            // manager and the holder to return and remove the instances.
            VfxManager = null;

            // The base teardown runs last, after this class has released its own effects.
            base.Destroy();
        }
        protected static int bpq(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => bpy(fastTokenKey, level);
    }
}
