namespace Ixtarex.Engine
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Threading.Tasks;

    using Ixtarex.Util;
    using Ixtarex.Aspects;
    using Ixtarex.Collections;
    using Ixtarex.Engine.UI.Flash;
    using Ixtarex.Engine.UI.Flash.Geom;
    using Ixtarex.Engine.UI.Flash.Display;

    /// <summary>
    /// A class for a SWF as a font, UI or graphic
    /// </summary>
    [KeepInHeadlessMode(false)]
    [Component("UI/SWF Component")]
    public class SWFComponent : Component, ILoadingScreenProvider
    {
        #region public static properties 

        /// <summary>
        /// Glyph texture size
        /// </summary>
        public static int GlyphTextureSize { get; set; } = 2048;

        /// <summary>
        /// Bitmap texture size
        /// </summary>
        public static int BitmapTextureSize { get; set; } = 2048;

        public static float GlobalFontScale { get; set; } = 1.0f;
        
        public static bool UseLowTexture { get; set; } = false;

        #endregion

        public bool MultiTouch { get; set; } = true;
        public bool MultiThreadedRender { get; set; } = true;

        #region private properties

        private SWFFile swfFile;

        protected Stage  stage;
        protected MovieClip root;
        protected bool shouldCreate;

        private Task renderTask = null;
        private string file;
        private string rootClassName;
        private List<DisplayCallback> displayCallbackList = new List<DisplayCallback>();

        #endregion

        public Stage GetStage()
        {
            return stage;
        }

        public SWFComponent()
        {
            FlashEngine.Instance.EnsureInitialized();
            // Always update when paused - this will allow the SWF to Advance while the engine is paused. This is handy for 'pause' menus!
            UpdateOnPause = true;
            World.AppFocusGained += AppFocusGainedHandler;
        }

        /// <summary>
        /// Create a new instance of <see cref="SWFComponent"/>, you should set the <see cref="File"/>
        /// </summary>
        protected override void  OnCreate()
        {
            base.OnCreate();
            
            if (World.Localization != null)
            {
                World.Localization.LanguageChanged += Localization_LanguageChanged;
            }

            FlashEngine.Instance.UseLowTexture = UseLowTexture;
        }

        protected override void OnDestroy()
        {
            DestroyRoot();

            World.AppFocusGained -= AppFocusGainedHandler;

            if (World.Localization != null)
            {
                World.Localization.LanguageChanged -= Localization_LanguageChanged;
            }
        }
        
        /// <summary>
        /// Gets the fov distance of the SWF file
        /// </summary>
        public float CameraDistance { get { return swfFile.GetCameraDistance(); } }

        /// <summary>
        /// Gets the root stage of the flash file
        /// </summary>
        public Stage Stage { get { return stage; } }

        /// <summary>
        /// Gets or sets the SWF File that will be rendered
        /// </summary>
        [Ixtarex.Util.FileName("GameSWF", "*.swf")]
        public string File
        {
            get { return file; }
            set
            {
                if (file != value)
                {
                    file = value;
                    this.swfFile = !String.IsNullOrEmpty(file) ? FlashEngine.Instance.GetFile(file) : null;
                    shouldCreate = true;
                }
            }
        }

        /// <summary>
        /// The class used to create the root movie clip
        /// </summary>
        public string RootClassName
        {
            get { return rootClassName; }
            set
            {
                if (rootClassName != value)
                {
                    rootClassName = !String.IsNullOrEmpty(value) ? value : null;
                    shouldCreate = true;
                }

                if (rootClassName == "UserInterface.RootAction")
                {
                    SkipRenderFrames = 0;
                }
            }
        }

        /// <summary>
        /// Gets or sets if the SWF is visible in all views or just the view it was created in (<see cref="Views.MainPlayerViewIndex"/>)
        /// </summary>
        public bool VisibleInAllViews { get; set; }

        /// <summary>
        /// Get or set the font scale
        /// </summary>
        public float FontScale
        {
            get { return GlobalFontScale; }
            set { FlashEngine.Instance.SetFontScale(value); }
        }

        public int SkipRenderFrames { get; set; } = 0;

        /// <summary>
        /// Get or sets the maximum font scale
        /// </summary>
        public float FontMaxScale
        {
            get { return FlashEngine.Instance.GetFontMaxScale(); }
            set { FlashEngine.Instance.SetFontMaxScale(value); }
        }

        /// <summary>
        /// Get or sets the cache size of the glyph textures cache
        /// </summary>
        public Vector2 GlyphTextureCacheSize
        {
            get { return FlashEngine.Instance.GetGlyphTextureCacheSize(); }
            set { FlashEngine.Instance.SetGlyphTextureCacheSize(value); }
        }

        /// <summary>
        /// Get or sets the cache size of the bitmap textures cache
        /// </summary>
        public Vector2 BitmapTextureCacheSize
        {
            get { return FlashEngine.Instance.GetBitmapTextureCacheSize(); }
            set { FlashEngine.Instance.SetBitmapTextureCacheSize(value); }
        }

        #region events

        public event EventHandler RootCreated;
        public event EventHandler RootDestroyed;
        #endregion

        void CreateRoot()
        {
            stage = new Stage(this);

            stage.Resize(RenderTarget.ScreenRenderTarget.Width, RenderTarget.ScreenRenderTarget.Height);

            root = null; // incase creation fails

            if (rootClassName != null)
            {
                System.Type type = null;
                foreach (Assembly assembly in ComponentAssemblies.Assemblies)
                {
                    type = assembly.GetType(rootClassName);

                    if (type != null)
                        break;
                }

                root = SuperActivator.CreateInstance(type) as MovieClip;
            }
            else
            {
                MovieClipDefinition mc_def = swfFile?.GetDefinition(0) as MovieClipDefinition;

                if (mc_def != null)
                {
                    root = mc_def.CreateInstance() as MovieClip;
                }
            }

            if (root != null)
            {
                root.Name = "root";
                stage.AddChild(root);
            }

            FlashEngine.Instance.TouchManager.ActiveStage = Stage;

            RootCreated?.Invoke(this, null);
        }

        void DestroyRoot()
        {
            if (stage != null)
            {
                RootDestroyed?.Invoke(this, null);

                if (root != null)
                {
                    root.Stage = null; // A hack to ensure the stage does not try and notify all its child of the stage being removed on DISPOSE.
                }
                stage.Dispose();
                stage = null;
            }
        }
        
        protected void Advance()
        {
            if (shouldCreate)
            {
                shouldCreate = false;

                DestroyRoot();
                CreateRoot();
            }

                // Calculate the delta time
            bool isRunning = (World.IsRunning || UpdateOnLoad) && 
                             World.PlayMode != PlayMode.PlayingPaused;

            Time deltaTime = World.DeltaTime;
            TimeSpan ts = TimeSpan.FromMilliseconds(deltaTime.Milliseconds);

            // Advance
            if (stage != null)
            {
                stage.Resize(RenderTarget.ScreenRenderTarget.Width, RenderTarget.ScreenRenderTarget.Height);

                if (isRunning)
                {
                    stage.DoAdvance(ref ts);
                }
            }

            FlashEngine.Instance.GarbageNativeObjects();

            if (isRunning)
            {
                // Update active timers
                FlashEngine.Instance.UpdateActiveTimers(deltaTime);
                FlashEngine.Instance.ProcessTouches(this);
            }
        }

        #region Component Messages

        public override void OnUpdate()
        {
            if (World.IsRunning)
            {
                Advance();
            }
        }

        public override void OnEditorUpdate()
        {
            if (!World.IsRunning)
            {
                Advance();
            }
        }

        public override void OnBefore3DRender(RenderInfo renderInfo)
        {
            // Check if we should render or not
            if (VisibleInAllViews || renderInfo.MenuVisible)
            {
                if (stage != null && MultiThreadedRender)
                {
                    if (renderTask == null)
                    {
                        renderTask = World.RunTask(() =>
                        {
                            displayCallbackList.Clear();

                            if (stage != null)
                            {
                                // Create the display params
                                DisplayParams displayParams = new DisplayParams(Matrix.Identity, ColorTransform.Identity, BlendMode.Normal, false, displayCallbackList, DisplayMode.Normal);

                                // Send the display call
                                stage.Display(displayParams);
                            }

                        }, ThreadPool.Priority.Highest);
                    }
                }
            }
        }

        public override void OnAfter3DRender(RenderInfo renderInfo)
        {
            if (MultiThreadedRender)
            {
                if (renderTask != null)
                {
                    // Wait till update done so state is safe to render
                    renderTask.Wait();
                    renderTask = null;
                }
            }

            // Check if we should render or not
            if (VisibleInAllViews || renderInfo.MenuVisible)
            {
                if (stage != null && swfFile != null && SkipRenderFrames == 0)
                {
                    FlashEngine.Instance.ProcessDirtyBitmapData();

                    swfFile.BeginRender();
                    swfFile.BeginPreRender();

                    if (!stage.DoPreRender()) // NOTE: This permits stage DoPreRender to happen twice in a frame
                    {
                        swfFile.ResetGlyphTextureCaches();

                        stage.DoPreRender();
                    }

                    swfFile.EndPreRender();
                    
                    if (!MultiThreadedRender)
                    {
                        displayCallbackList.Clear();

                        // Create the display params
                        DisplayParams displayParams = new DisplayParams(Matrix.Identity, ColorTransform.Identity, BlendMode.Normal, false, displayCallbackList, DisplayMode.Normal);

                        // Send the display call
                        stage.Display(displayParams);
                    }

                    // Dump display callback data (no color transform is applied because these  are all native objects and can't be transformed)
                    for (int i = 0; i < displayCallbackList.Count; ++i)
                    {
                        DisplayCallback nextCallback = displayCallbackList[i];
                        nextCallback.displayParams.displayCallbackList = null;
                        nextCallback.displayObject.DisplayRender(nextCallback.displayParams);
                    }

                    swfFile.EndRender();
                }
            }

            if (SkipRenderFrames > 0)
            {
                --SkipRenderFrames;
            }
        }

        #endregion

        private void AppFocusGainedHandler()
        {
            FlashEngine.Instance?.TouchManager?.Reset();
        }

        private void Localization_LanguageChanged(Culture? from, Culture to)
        {
            // Force fonts to reload
            MenuManager.ClearFonts();
        }
    }
}
