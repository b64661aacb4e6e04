/*
 * Hosts one visual effect instance from the root's VFXManager inside a WorldDisplay child. The
 * manager is looked up when the control is added to the stage, and only then can LoadVFX fetch an
 * instance for the current file name, copy Loop and UniformScale into it and attach it. Leaving
 * the stage detaches the instance when ReleaseMode is RemovedFromStage, while ReleaseVFX hands it
 * back to the manager. The IFastAccess members and brg read and write members by integer token and
 * pass others to ControlBase.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.VFX;

namespace UserInterface.Components
{
    public class VFXBase : ControlBase, IFastAccess
    {
        public string Filename
        {
            get
            {
                return _filename;
            }
            // Calls LoadVFX even when the name is unchanged. Before the manager is known it only
            // stores the name, and AddedToStageHandler loads it later.
            set
            {
                _filename = value;
                LoadVFX();
            }
        }
        
        public VFXManager.ReleaseMode ReleaseMode { get; set; } = VFXManager.ReleaseMode.RemovedFromStage;

        /// <summary>
        /// Loop and UniformScale are copied into the instance only inside LoadVFX; changing them
        /// afterwards leaves a loaded effect as it is.
        /// </summary>
        public bool Loop   { get; set; } = true;
        public float UniformScale { get; set; } = 100f;

        private VFXManager _manager;

        private string _filename;

        private Ixtarex.Engine.UI.Flash.Media.WorldDisplay mc_holder;

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// With an empty name, AddedToStageHandler's IsNullOrEmpty check skips loading.
        /// </summary>
        public VFXBase() : this("") { }
        
        public VFXBase(string filename)
        {
            mc_holder = new Ixtarex.Engine.UI.Flash.Media.WorldDisplay();
            mc_holder.Name = "mc_holder";
            AddChild(mc_holder);

            // Writes the field rather than Filename, so constructing loads nothing; loading waits
            // for stage entry.
            _filename = filename;
            AddedToStage += AddedToStageHandler;
            RemovedFromStage += RemovedFromStageHandler;
        }

        void AddedToStageHandler(object sender, EventArgs e)
        {
            // Looked up again on every stage entry, so the control uses the manager of whatever
            // root it is under now.
            _manager = UserInterface.Utilities.DisplayObjectUtilities.GetRoot(this).VfxManager;
            
            if (!String.IsNullOrEmpty(_filename))
            {
                LoadVFX();
            }
        }
        
        void RemovedFromStageHandler(object sender, EventArgs e)
        {
            // In other release modes the instance stays in mc_holder across removal.
            if (vfx != null && ReleaseMode == VFXManager.ReleaseMode.RemovedFromStage)
            {
                mc_holder.RemoveChild(vfx);
                vfx = null;
            }
        }

        private VFX vfx;
        
        private void LoadVFX()
        {
            if (_manager == null)
            {
                return;
            }

            // The previous instance leaves the holder before a new one is fetched, so at most one
            // effect is attached.
            if (vfx != null)
            {
                mc_holder.RemoveChild(vfx);
            }
            
            // ReleaseMode is passed at fetch time; changing it later affects
            // RemovedFromStageHandler but not what the manager was given.
            vfx = _manager.GetInstance(_filename, ReleaseMode);
            vfx.Name = "vfx";
            vfx.UniformScale = UniformScale;
            vfx.Loop = Loop;
            mc_holder.AddChild(vfx);
        }
        
        public void ReleaseVFX()
        {
            // Lets a release work even if AddedToStageHandler has not yet stored the manager.
            if (_manager == null)
            {
                _manager = UserInterface.Utilities.DisplayObjectUtilities.GetRoot(this).VfxManager;
            }
            
            if (_manager != null && vfx != null)
            {
                // The instance goes back to the manager, leaves the holder and is dropped, so a
                // second call finds vfx null and does nothing.
                _manager.ReleaseInstance(vfx);
                mc_holder.RemoveChild(vfx);
                vfx = null;
            }

        }

        
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level == 0)
            {
                switch (token)
                {
                    case 1: _manager = (VFXManager) value; break;
                    case 2: _filename = (string) value; break;
                    case 3: mc_holder = (Ixtarex.Engine.UI.Flash.Media.WorldDisplay) value; break;
                    case 4: vfx = (VFX) value; break;
                    // Token 5 runs the Filename setter and reloads; token 2 only stores the name.
                    case 5: Filename = (string) value; break;
                    case 6: ReleaseMode = (VFXManager.ReleaseMode) value; break;
                    case 7: Loop = (bool) value; break;
                    case 8: UniformScale = (float) value; break;
                    default: throw new FastAccessException(token);
                }
            }
            else
            {
                // Deeper levels go to ControlBase's handler with one level fewer.
                base.__n93c51a8a61f0a7dde6eca4fe(token, level-1, value);
            }
        }
        object IFastAccess.GetFastValue(int token, int level)
        {
            if (level == 0)
            {
                switch (token)
                {
                    case 1: return _manager;
                    case 2: return _filename;
                    case 3: return mc_holder;
                    case 4: return vfx;
                    case 5: return Filename;
                    case 6: return ReleaseMode;
                    case 7: return Loop;
                    case 8: return UniformScale;
                    default: throw new FastAccessException(token);
                }
            }
            else
            {
                return base.__n7e112281d370f3d69a0cd4d1(token, level-1);
            }
        }
	[MethodImpl(MethodImplOptions.Synchronized)]
	protected static int brg(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
            // Built once on first call; Synchronized keeps concurrent callers from building it
            // twice.
            __FastAccessMap = new Dictionary<FastTokenKey, int>(8)
 	        {
        { new FastTokenKey("[UserInterface.dll]UserInterface.Components.VFXBase", "_manager"), 1 },
        { new FastTokenKey("[UserInterface.dll]UserInterface.Components.VFXBase", "_filename"), 2 },
        { new FastTokenKey("[UserInterface.dll]UserInterface.Components.VFXBase", "mc_holder"), 3 },
        { new FastTokenKey("[UserInterface.dll]UserInterface.Components.VFXBase", "vfx"), 4 },
        { new FastTokenKey("[UserInterface.dll]UserInterface.Components.VFXBase", "Filename"), 5 },
        { new FastTokenKey("[UserInterface.dll]UserInterface.Components.VFXBase", "ReleaseMode"), 6 },
        { new FastTokenKey("[UserInterface.dll]UserInterface.Components.VFXBase", "Loop"), 7 },
        { new FastTokenKey("[UserInterface.dll]UserInterface.Components.VFXBase", "UniformScale"), 8 }
            };
            }

            int token;
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out token))
            {
                // Names not declared here are resolved by ControlBase.brb at level+1.
                token = ControlBase.brb(fastTokenKey, level+1);
            }
            else
            {
                // UniformScale (8) at level 1 gives 8 | 1<<24 = 16777224.
                token |= (level << 24);
            }

            return token;
        }

}
}
