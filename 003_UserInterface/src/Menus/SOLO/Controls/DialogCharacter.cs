/*
 * Shows a dialog character as a static image or as a looping VFX character, both inside one
 * content sprite that sits on the left or right depending on the dialog's alignment. Setting VO
 * moves that content sprite. PlayVFX reads the same alignment to pick offsets and to mirror X and
 * Y rotation, then adds the new instance to the list that the Char* properties read and write.
 * ReleaseVFX returns the instances to the stage root's VFX manager and empties the holder. PlayVFX
 * reads vo.Align, so VO must be set before it is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.VFX;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Components;
using UserInterface.Components.Interfaces;
using UserInterface.Config;
using UserInterface.Managers;

namespace UserInterface.Menus.SOLO.Controls
{
    public class DialogCharacter : Sprite, IVFXPlayable
    {
        /// <summary>
        /// PlayVFX adds these to the instance position and the CharPosition getters subtract them,
        /// so those properties are relative to the side's anchor. For example, with Left alignment
        /// and posX 20, the instance X is 70 and CharPositionX reads 20.
        /// </summary>
        float charOffsetX;
        float charOffsetY;

        private DialogVO vo;
        public DialogVO VO
        {
            get { return this.vo; }
            set
            {
                this.vo = value;
                // Only the content position depends on VO; any VFX already playing is neither
                // released nor replayed here.
                RefreshDisplay();
            }
        }

        [System.ComponentModel.Category("_3D_CHARACTER_")]
        public float CharPositionX
        {
            // Acts on the first listed instance only. With no instance the getter returns 0 and
            // the setter drops the value.
            get => list_vfxInstances.Count != 0 ? list_vfxInstances.FirstOrDefault().X - charOffsetX : 0;

            set
            {
                if (list_vfxInstances.Count != 0)
                {
                    list_vfxInstances.FirstOrDefault().X = value + charOffsetX;
                }
            }
        }

        [System.ComponentModel.Category("_3D_CHARACTER_")]
        public float CharPositionY
        {
            get => list_vfxInstances.Count != 0 ? list_vfxInstances.FirstOrDefault().Y - charOffsetY : 0;

            set
            {
                if (list_vfxInstances.Count != 0)
                {
                    list_vfxInstances.FirstOrDefault().Y = value + charOffsetY;
                }
            }
        }

        [System.ComponentModel.Category("_3D_CHARACTER_")]
        public float CharRotationY
        {
            // Unlike position, rotation and scale have no offset applied, so the getters return
            // the instance's raw values.
            get => list_vfxInstances.Count != 0 ? list_vfxInstances.FirstOrDefault().RotationY : 0;

            set
            {
                if (list_vfxInstances.Count != 0)
                {
                    list_vfxInstances.FirstOrDefault().RotationY = value;
                }
            }
        }


        [System.ComponentModel.Category("_3D_CHARACTER_")]
        public float CharScale
        {
            get => list_vfxInstances.Count != 0 ? list_vfxInstances.FirstOrDefault().UniformScale : 0;

            set
            {
                if (list_vfxInstances.Count != 0)
                {
                    list_vfxInstances.FirstOrDefault().UniformScale = value;
                }
            }
        }

        /// <summary>
        /// Filled by PlayVFX and emptied by ReleaseVFX only when a root manager is found on the
        /// stage.
        /// </summary>
        List<VFX> list_vfxInstances = new List<VFX>();

        public VFXManager VfxManager
        {
            get { return _vfxManager; }
            set { _vfxManager = value; }
        }

        private VFXManager _vfxManager;


        /*******************/
        /** PRIVATE PROPS **/
        /*******************/

        private WorldDisplay mc_vfxHolder;
        private ImageLoaderBase mc_image;
        private Sprite mc_content;

        private string currentFilename;

        /***************/
        /** INIT ZONE **/
        /***************/

        public DialogCharacter()
        {
            // The vertical placement is fixed here; RefreshDisplay sets the horizontal position
            // when VO is assigned.
            mc_content = new Sprite { Name = "mc_content", Y = 615 };
            AddChild(mc_content);

            mc_image = new ImageLoaderBase { Name = "mc_image" };
            mc_content.AddChild(mc_image);

            // Added after the image, so the VFX draws above it.
            mc_vfxHolder = new WorldDisplay { Name = "mc_vfxHolder" };
            mc_content.AddChild(mc_vfxHolder);
        }

        public async void LoadImage(string filename)
        {
            // Callers cannot await this, and control returns to them at the first await.
            await mc_image.Load(filename);
        }

        /*************************/
        /** INTERFACES METHODS  **/
        /*************************/

        public void PlayVFX(string filename, float posX, float posY, float scale, float rotationX, float rotationY, VFXManager vfxManager = null)
        {
            ReleaseVFX();

            // Left alignment uses the anchor (50, 310) and any other alignment uses (950, 550).
            // Those other sides also negate posX and rotationY, so the same arguments produce a
            // mirrored character.
            charOffsetX = vo.Align == DialogAlign.Left ? 50 : 950;
            charOffsetY = vo.Align == DialogAlign.Left ? 310 : 550;
            posX = vo.Align == DialogAlign.Left ? posX : -posX;

            // A manager that is already set wins; the argument is only used when none has been
            // stored yet.
            if (_vfxManager == null)
            {
                _vfxManager = vfxManager;
            }

            if (_vfxManager != null)
            {
                VFX vfxInstance = _vfxManager.GetInstance(filename);
                vfxInstance.Name = "mc_instance";
                vfxInstance.UniformScale = scale;
                vfxInstance.Loop = true;
                vfxInstance.X = posX + charOffsetX;
                vfxInstance.Y = posY + charOffsetY;
                vfxInstance.RotationX = rotationX;
                vfxInstance.RotationY = vo.Align == DialogAlign.Left ? rotationY : -rotationY;

                mc_vfxHolder.AddChild(vfxInstance);

                list_vfxInstances.Add(vfxInstance);

                // Passes true only when the file differs from the previous call, so replaying the
                // same file keeps its animation state.
                Game.MainMenuRoomComponent.SetupSkinAndVFXForMenuHierarchy(vfxInstance.GameObject, currentFilename != filename); //Reset animation if we switch for new animation

                currentFilename = filename;
            }
        }

        public void ReleaseVFX()
        {
            if (this.Stage != null)
            {
                // Finds the root by name on the stage and releases into that root's manager, not
                // into _vfxManager. With no stage or no root, nothing is released and the list
                // keeps its entries.
                RootManager rootManager = (RootManager)((Stage)this.Stage).GetChildByName(Global.RootName);

                if (rootManager != null)
                {
                    foreach (var item in list_vfxInstances)
                    {
                        rootManager.VfxManager.ReleaseInstance(item);
                    }

                    list_vfxInstances.Clear();

                    mc_vfxHolder.RemoveAllChildren();
                }
            }
        }

        /*******************/
        /** PRIVATE METHODS */
        /*******************/

        private void RefreshDisplay()
        {
            // Left alignment puts the content at 360; every other alignment puts it at -1095.
            mc_content.X = VO.Align == DialogAlign.Left ? 360 : -1095;
        }
    }
}
