/*
 * Abstract base for display-tree nodes. It holds each node's local transform, colour transform,
 * visibility, mask and filters, and derives world matrices, bounds and visibility by walking up
 * the Parent chain. Transform setters mark lazily rebuilt caches dirty and call InvalidateCache on
 * the ancestors, while the world matrix cache carries a version number that children compare to
 * notice when a parent's matrix was recomputed. Display works out each object's world matrix and
 * colour and either queues DisplayCallback entries or hands off to the virtual DoDisplay;
 * DisplayRender then executes one queued entry by its DisplayMode against FlashEngine.Instance.
 * Stage attachment raises AddedToStage or RemovedFromStage, notifies the Stage and, for types
 * overriding Advance, registers the object for advancing. The class also answers template queries,
 * picks objects by intersecting a ray with the object's plane, and dispatches events in a capture
 * phase followed by a bubble phase along the parent chain.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Templates;

namespace Ixtarex.Engine.UI.Flash.Display
{
	[FastAccess]
	public abstract class DisplayObject : EventDispatcher, ITemplatable, IFastAccess
	{
		#region ITemplatable Implementation
		[Browsable(false)]
		[TemplateIgnore]
		Ixtarex.Templates.TObject Ixtarex.Templates.ITemplatable.DefaultTemplate => GetDefaultTemplate();

		[Browsable(false)]
		public Ixtarex.Templates.TObject Template => ((ITemplatable)this).Template;

		[TemplateIgnore]
		[Browsable(false)] Ixtarex.Templates.TObject Ixtarex.Templates.ITemplatable.Template { get; set; }

		[TemplateIgnore]
		[Browsable(false)] Ixtarex.Templates.ITemplateConverter Ixtarex.Templates.ITemplatable.TemplateConverter { get; set; }

		[TemplateIgnore]
		[Browsable(false)] string Ixtarex.Templates.ITemplatable.TemplateLayer { get; set; }

		/// <summary>
		/// Null until the first override is set, and reset to null when the last one is removed, so
		/// an object without overrides holds no set.
		/// </summary>
		private HashSet<TName> overrides;
		/// <summary>
		/// Adding a name twice, or removing one that was never added, leaves the set unchanged
		/// because HashSet ignores both.
		/// </summary>
		public void SetTemplateOverride(Ixtarex.Templates.TName name, bool value)
		{
			if (value)
			{
				if (overrides == null)
				{
					overrides = new HashSet<TName>();
				}
				overrides.Add(name);
			}
			else
			{
				if (overrides != null)
				{
					overrides.Remove(name);
					if (overrides.Count == 0)
					{
						overrides = null;
					}
				}
			}
		}

		public bool GetTemplateOverride(Ixtarex.Templates.TName name)
		{
			if (overrides == null || overrides.Count == 0)
			{
				return false;
			}
			return overrides.Contains(name);
		}

		/// <summary>
		/// Returns the live set, not a copy, so changing overrides while a caller enumerates the
		/// result throws from the HashSet enumerator. With no overrides it returns an empty
		/// sequence.
		/// </summary>
		public IEnumerable<Ixtarex.Templates.TName> GetTemplateOverrides()
		{
			var enumerable = (System.Collections.Generic.IEnumerable<
			                  Ixtarex.Templates.TName>)overrides;
			return enumerable ?? Enumerable.Empty<Ixtarex.Templates.TName>();
		}

		/// <summary>
		/// Only containers report children, and children with an empty Name are skipped, so unnamed
		/// objects cannot be addressed by a template.
		/// </summary>
		IEnumerable<string> ITemplatable.GetTemplateChildren()
		{
			var doc = this as DisplayObjectContainer;
			if (doc != null)
			{
				foreach (var child in doc.Children)
				{
					if (child.Name.Length > 0)
					{
						yield return child.Name;
					}
				}

			}
		}

		/// <summary>
		/// Lookup is by name through DisplayObjectContainer.GetChildByName; a plain DisplayObject
		/// has no template children and returns null.
		/// </summary>
		ITemplatable ITemplatable.GetTemplateChild(string name)
		{
			var doc = this as DisplayObjectContainer;
			if (doc != null)
			{
				return doc.GetChildByName(name);
			}
			return null;
		}

		ITemplatable ITemplatable.GetTemplateParent()
		{
			return Parent;
		}

		void ITemplatable.SetTemplateChild(string name, ITemplatable child)
		{
		}

		/// <summary>
		/// Shared by all instances and keyed by the concrete runtime type, so the template built
		/// from the first instance of a type is reused for every later instance of that type.
		/// </summary>
		private static Dictionary<Type, Ixtarex.Templates.TObject> defaultTemplates = new Dictionary<Type, Ixtarex.Templates.TObject>();
		internal Ixtarex.Templates.TObject GetDefaultTemplate()
		{
			Ixtarex.Templates.TObject value;
			var type = GetType();
			if (!defaultTemplates.TryGetValue(type, out value))
			{
				value = (TObject)Templates.TemplateActivator.CreateTemplate(this, null);
				defaultTemplates.Add(type, value);
			}
			return value;
		}
		#endregion


		/// <summary>
		/// Orders two objects by their place in the display tree, comparing cachedIndex values from
		/// the root downwards. Example: x's chain from itself upward holds [2, 0, 1] and y's holds
		/// [5, 1]. The roots match (1 = 1), then 0 minus 5 gives -5, so x sorts before y. If one
		/// chain runs out first while all compared indices matched, that object is an ancestor of
		/// the other and sorts first.
		/// </summary>
		public class DisplayObjectOrderComparer : IComparer<DisplayObject>
        {
            /// <summary>
            /// Scratch buffers reused on every call, so one comparer instance must not serve two
            /// comparisons at once. Chains longer than MaxDepth do not fit in them.
            /// </summary>
            private int indicesCount1;
            private int[] indices1;
            private int indicesCount2;
            private int[] indices2;

            public DisplayObjectOrderComparer()
            {
                indices1 = new int[DisplayObject.MaxDepth];
                indices2 = new int[DisplayObject.MaxDepth];
            }

            public int Compare(DisplayObject x, DisplayObject y)
            {
                if (x == y)
                {
                    return 0;
                }

                // Collect cachedIndex values from the object up to its root; position 0 is the
                // object itself and the last filled entry is the root.
                indicesCount1 = 0;
                for (DisplayObject i = x; i != null; i = i.Parent)
                {
                    indices1[indicesCount1] = i.cachedIndex;
                    ++indicesCount1;
                }

                indicesCount2 = 0;
                for (DisplayObject i = y; i != null; i = i.Parent)
                {
                    indices2[indicesCount2] = i.cachedIndex;
                    ++indicesCount2;
                }

                // Walk both arrays from the root end so that the first differing sibling index
                // decides the order.
                var index1 = indicesCount1 - 1;
                var index2 = indicesCount2 - 1;
                for (; index1 >= 0 && index2 >= 0; --index1, --index2)
                {
                    int value = indices1[index1] - indices2[index2];
                    if (value != 0)
                    {
                        return value;
                    }
                }

                // x's chain ended first while every compared index matched, so x is an ancestor of
                // y and comes before it; the next check is the mirror case.
                if (index1 == -1)
                {
                    return -1;
                }

                if (index2 == -1)
                {
                    return 1;
                }

                // Reaching here means both chains had the same length and the same indices, which
                // the x == y check at the top is expected to have handled.
                throw new AssertException("This case should be covered by trivial.");
            }
        }
		
		/// <summary>
		/// Bit flags recording which virtual callbacks a concrete type overrides, computed per type
		/// by AddToImplementsAdvanceCache.
		/// </summary>
		[Flags]
		private enum ImplementedCallbacks : byte
        {
            None = 0,
            Advance = 0x01,	// DisplayObject.Advance
            PreRender = 0x02,	// DisplayObject.PreRender
        }
		
		/// <summary>
		/// Sibling position read by DisplayObjectOrderComparer; it stays -1 until assigned.
		/// </summary>
		internal int cachedIndex = -1;
        /// <summary>
        /// Size of the comparer's scratch arrays, and so the deepest parent chain it can order.
        /// </summary>
        const int MaxDepth = 128;

        //  Transform parameters
        Matrix matrix = Matrix.Identity;

        /// <summary>
        /// Decomposed transform that the property setters edit. The Matrix getter rebuilds the
        /// matrix field from it when matrixIsDirty is set. Rotation is stored in radians.
        /// </summary>
        class PositionParams
        {
            public Vector3 Scale = new Vector3(1, 1, 1);
            public Vector3 Rotation;
            public Vector3 Translation;
        }

        PositionParams posParams = new PositionParams();

        ColorTransform colorTransform = ColorTransform.Identity;

        private DisplayObjectContainer parent;
        private Stage stage;

        private bool visible;

        /// <summary>
        /// Filled from implementsAdvanceCache in the constructor.
        /// </summary>
        ImplementedCallbacks implementedCallbacks;
        bool needsAdvance;
        /// <summary>
        /// Stage this object last reported its advancing status to, so that a stage change can
        /// first unregister it from the old stage.
        /// </summary>
        Stage advancingStage;

        public int ID { get; internal set; }

        public int Depth { get; internal set; }
        public int ClipDepth { get; internal set; }

        /// <summary>
        /// Dirty flags: bitmapContentChanged rebuilds the bitmap cache, boundChanged recomputes
        /// LocalBounds, worldBoundChanged recomputes WorldBounds, and matrixIsDirty rebuilds matrix
        /// from posParams.
        /// </summary>
        bool bitmapContentChanged;
        bool boundChanged;
        bool worldBoundChanged;
        bool matrixIsDirty;
        /// <summary>
        /// Keyed by runtime type, so the reflection check in AddToImplementsAdvanceCache runs per
        /// type rather than per instance.
        /// </summary>
        static ConcurrentDictionary<Type, ImplementedCallbacks> implementsAdvanceCache = new ConcurrentDictionary<Type, ImplementedCallbacks>();

        bool isMask;

        BitmapData bitmapCache = null;
        Rectangle boundCache;
        Rectangle worldBoundCache;
        /// <summary>
        /// Value type pairing a matrix with a dirty flag and a version counter. Every assignment to
        /// Matrix clears IsDirty and increments VersionID, so a copy taken from another cache works
        /// as a snapshot: comparing its VersionID with the live one shows whether that matrix was
        /// recomputed since. Example: the parent's cache is at version 4 when a child copies it;
        /// after the parent moves and recomputes it is at 5, and the child sees 4 != 5.
        /// </summary>
        internal protected struct MatrixCache
        {
            Matrix matrix;

            public Matrix Matrix
            {
                get => matrix;
                set
                {
                    matrix = value;
                    IsDirty = false;
                    VersionID++;
                }
            }

            public int VersionID { get; private set; }
            public bool IsDirty { get; private set; }

            /// <summary>
            /// Marks the matrix stale without touching VersionID; readers check IsDirty to decide
            /// whether to recompute.
            /// </summary>
            public void Invalidate()
            {
                IsDirty = true;
            }

            /// <summary>
            /// Starts at VersionID -1 and dirty, so the first assignment yields version 0, and -1
            /// means a snapshot was never taken.
            /// </summary>
            public static MatrixCache Default()
            {
                return new MatrixCache() { matrix = Matrix.Identity, VersionID = -1, IsDirty = true };
            }
        }

        /// <summary>
        /// worldMatrixCache holds local-to-world, parentWorldMatrixCache holds the parent's world
        /// cache as last seen, and worldMatrixInverseCache holds the lazily computed inverse used
        /// for picking.
        /// </summary>
        MatrixCache worldMatrixCache = MatrixCache.Default();
        MatrixCache parentWorldMatrixCache = MatrixCache.Default();
        MatrixCache worldMatrixInverseCache = MatrixCache.Default();


        DisplayObject mask = null;

        /// <summary>
        /// Visible and Alpha go through their setters, which also call InvalidateCache.
        /// FlashEngine.Instance.OnObjectCreated receives the object while only the base constructor
        /// has run, before any derived-class constructor sets its fields.
        /// </summary>
        public DisplayObject()
        {
            ID = -1;
            Depth = -1;
            Visible = true;
            Alpha = 1;
            Name = "";
            AddedByPlaylist = true;
            boundChanged = true;
            worldBoundChanged = true;
            FlashEngine.Instance.OnObjectCreated(this);

            // Looks up which callbacks this runtime type overrides, or computes it by reflection
            // the first time the type is seen.
            implementedCallbacks = implementsAdvanceCache.GetOrAdd(GetType(), AddToImplementsAdvanceCache);
        }

        /// <summary>
        /// Recursively refreshes the world matrices from the root down to this object and returns a
        /// copy of the cache. A node recomputes when its own cache is dirty, or when the parent's
        /// cache version differs from the snapshot in parentWorldMatrixCache, so a moved ancestor
        /// forces every descendant asked later to rebuild. A root has no parent and uses the
        /// identity Default, which makes its world matrix equal to its local Matrix.
        /// </summary>
        protected internal MatrixCache GetAbsoluteMatrixCache()
        {
            var parentWorldMatrix = Parent != null ? Parent.GetAbsoluteMatrixCache() : MatrixCache.Default();

            if (worldMatrixCache.IsDirty
                || (Parent != null && (parentWorldMatrixCache.VersionID == -1 || parentWorldMatrix.VersionID != parentWorldMatrixCache.VersionID)))
            {
                // Store the parent's snapshot before recomputing so the next call sees matching
                // versions. Drop the inverse because it depends on the new world matrix.
                parentWorldMatrixCache = parentWorldMatrix;

                worldMatrixCache.Matrix = Matrix * parentWorldMatrix.Matrix;
                worldMatrixInverseCache.Invalidate();
            }

            return worldMatrixCache;
        }

        public Matrix GetAbsoluteMatrix()
        {
            return GetAbsoluteMatrixCache().Matrix;
        }

        /// <summary>
        /// Multiplies the colour transforms from this object up to the root without caching, so
        /// each call walks the full parent chain.
        /// </summary>
        public ColorTransform GetAbsoluteColorTransform()
        {
            var worldColorTransform = ColorTransform.Identity;
            for (DisplayObject p = this; p != null; p = p.Parent)
            {
                worldColorTransform *= p.ColorTransform;
            }

            return worldColorTransform;
        }

        /// <summary>
        /// Maps LocalBounds into world space with this object's world matrix, then into
        /// targetCoordinateSpace with the inverse of that object's world matrix. Asking for this
        /// object's own space returns LocalBounds untouched.
        /// </summary>
        public Rectangle GetBounds(DisplayObject targetCoordinateSpace)
        {
            var localBounds = LocalBounds;
            if (targetCoordinateSpace == this)
            {
                return localBounds;
            }

            var worldBounds = GetAbsoluteMatrix() * localBounds;
            return targetCoordinateSpace.GetAbsoluteMatrix().Inverse() * worldBounds;
        }

        /// <summary>
        /// Point and rectangle conversions go through GetAbsoluteMatrix, which refreshes the world
        /// matrix chain. The global-to-local conversions compute a fresh inverse on each call
        /// rather than using worldMatrixInverseCache.
        /// </summary>
        public Vector2 LocalToGlobal(Vector2 point)
        {
            return GetAbsoluteMatrix() * point;
        }

        public Vector2 GlobalToLocal(Vector2 point)
        {
            return GetAbsoluteMatrix().Inverse() * point;
        }

        public Rectangle LocalToGlobal(Rectangle rect)
        {
            return GetAbsoluteMatrix() * rect;
        }

        public Rectangle GlobalToLocal(Rectangle rect)
        {
            return GetAbsoluteMatrix().Inverse() * rect;
        }

        /// <summary>
        /// Raised by SetStage: AddedToStage after stage is assigned, and RemovedFromStage while
        /// stage is still set.
        /// </summary>
        public event EventHandler AddedToStage;
        public event EventHandler RemovedFromStage;

        internal bool AddedByPlaylist { get; set; }

        #region Properties

        /// <summary>
        /// Indicates the class type of object instance.
        /// </summary>
        public ClassType ClassType => new ClassType(GetType());

        /// <summary>
        /// True only when the runtime type overrides Advance, as determined by
        /// AddToImplementsAdvanceCache.
        /// </summary>
        internal bool ImplementsAdvance => (implementedCallbacks & ImplementedCallbacks.Advance) != 0;
        internal bool ImplementsPreRender => (implementedCallbacks & ImplementedCallbacks.PreRender) != 0;

        /// <summary>
        /// Only a real change calls UpdateAdvancing, so setting the same value again does not
        /// re-notify the stage.
        /// </summary>
        public bool NeedsAdvance
        {
            get => needsAdvance;
            set
            {
                if (needsAdvance != value)
                {
                    needsAdvance = value;
                    UpdateAdvancing();
                }
            }
        }
        /// <summary>
        /// True only when the type overrides Advance, the object is on a stage and NeedsAdvance is
        /// set; UpdateAdvancing keeps it current.
        /// </summary>
        public bool Advancing { get; private set; }

        /// <summary>
        /// Set by SetMask on whichever object is assigned as another object's mask.
        /// </summary>
        internal bool IsMask => isMask;

        /// <summary>
        /// Reparenting invalidates all three matrix caches so the world matrix is recomputed
        /// against the new parent; the bounds flags are not touched here.
        /// </summary>
        public DisplayObjectContainer Parent
        {
            get => parent;
            internal set
            {
                parentWorldMatrixCache.Invalidate();
                worldMatrixCache.Invalidate();
                worldMatrixInverseCache.Invalidate();
                this.parent = value;
            }
        }

        /// <summary>
        /// Rebuilt from posParams on read when a setter has marked it dirty. Assigning a matrix
        /// decomposes it back into scale, rotation and translation so the individual properties
        /// stay in step, and stores the matrix as given.
        /// </summary>
        public Matrix Matrix
        {
            get
            {
                if (matrixIsDirty)
                {
                    matrix = Matrix.ScaleRotationTranslationMatrix(posParams.Scale, posParams.Rotation, posParams.Translation);
                    matrixIsDirty = false;
                }

                return matrix;
            }
            set
            {
                value.ToParams(out posParams.Scale, out posParams.Rotation, out posParams.Translation);
                matrix = value;

                worldMatrixCache.Invalidate();

                InvalidateCache();
            }
        }
        public ColorTransform ColorTransform
        {
            get => colorTransform;
            set
            {
                colorTransform = value;
                InvalidateCache();
            }
        }

        /// <summary>
        /// SetStage runs only when the value changes, so SetStage(null) is reached through this
        /// setter only while a stage is set.
        /// </summary>
        public Stage Stage
        {
            get => stage;
            internal set
            {
                if (value != stage)
                {
                    SetStage(value);
                }
            }
        }

        #endregion

        public string Name { get; set; }
        [Category("Display")]
        public float Alpha
        {
            get => colorTransform.Alpha;
            // Writes into the colorTransform field directly and calls InvalidateCache, like the
            // ColorTransform setter.
            set
            {
                colorTransform.Alpha = value;
                InvalidateCache();
            }
        }

        /// <summary>
        /// Alpha of the product from GetAbsoluteColorTransform, so reading it walks the whole
        /// parent chain.
        /// </summary>
        [Category("Display")]
        public float AbsoluteAlpha => GetAbsoluteColorTransform().Alpha;

        [Category("Display")]
        public bool Visible
        {
            get => visible;
            // Hiding or showing invalidates the bitmap and bounds up the ancestors and marks the
            // matrices dirty, even though posParams is unchanged.
            set
            {
                if (value != visible)
                {
                    visible = value;
                    InvalidateCache();
                    matrixIsDirty = true;
                    worldMatrixCache.Invalidate();
                }
            }
        }

        [Category("Display")]
        public bool AbsoluteVisible => GetAbsoluteVisible();

        /// <summary>
        /// The getter ignores the sign of the scale: bounds 50 wide with ScaleX -2 report 100. The
        /// setter only acts while the current Width is above zero, which also keeps it from
        /// dividing by a zero bounds width. Setting 150 on those bounds gives ScaleX = 150 / 50 =
        /// 3, with the sign taken from the value.
        /// </summary>
        [Category("Size")]
        public virtual float Width
        {
            get
            {
                return LocalBounds.Width * Math.Abs(ScaleX);
            }
            set
            {
                if (Width > 0)
                {
                    ScaleX = value / LocalBounds.Width;
                }
            }
        }

        /// <summary>
        /// Same rules as Width, using LocalBounds.Height and ScaleY.
        /// </summary>
        [Category("Size")]
        public virtual float Height
        {
            get
            {
                return LocalBounds.Height * Math.Abs(ScaleY);
            }
            set
            {
                if (Height > 0)
                {
                    ScaleY = value / LocalBounds.Height;
                }
            }
        }

        /// <summary>
        /// Assigns Width and then Height, each subject to its own zero-size guard.
        /// </summary>
        [Category("Size")]
        public Vector2 Size
        {
            get { return new Vector2(Width, Height); }
            set
            {
                Width = value.X;
                Height = value.Y;
            }
        }

        /// <summary>
        /// Values within GameMath.FPEqual of the current one are ignored. A real change invalidates
        /// the bitmap and bounds up the ancestor chain, marks matrix for rebuild from posParams and
        /// marks the world matrix dirty. The other per-axis position, scale and rotation setters
        /// follow the same steps.
        /// </summary>
        [Browsable(false)]
        public float X
        {
            get => posParams.Translation.X;
            set
            {
                if (GameMath.FPEqual(posParams.Translation.X, value))
                {
                    return;
                }

                posParams.Translation.X = value;

                InvalidateCache();
                matrixIsDirty = true;
                worldMatrixCache.Invalidate();
            }
        }

        [Browsable(false)]
        public float Y
        {
            get => posParams.Translation.Y;
            set
            {
                if (GameMath.FPEqual(posParams.Translation.Y, value))
                {
                    return;
                }

                posParams.Translation.Y = value;

                InvalidateCache();
                matrixIsDirty = true;
                worldMatrixCache.Invalidate();
            }
        }

        [Browsable(false)]
        public float Z
        {
            get => posParams.Translation.Z;
            set
            {
                if (GameMath.FPEqual(posParams.Translation.Z, value))
                {
                    return;
                }

                posParams.Translation.Z = value;

                InvalidateCache();
                matrixIsDirty = true;
                worldMatrixCache.Invalidate();
            }
        }

        [Browsable(false)]
        public float ScaleX
        {
            get => posParams.Scale.X;
            set
            {
                if (GameMath.FPEqual(posParams.Scale.X, value))
                {
                    return;
                }

                posParams.Scale.X = value;

                InvalidateCache();
                matrixIsDirty = true;
                worldMatrixCache.Invalidate();
            }
        }

        [Browsable(false)]
        public float ScaleY
        {
            get => posParams.Scale.Y;
            set
            {
                if (GameMath.FPEqual(posParams.Scale.Y, value))
                {
                    return;
                }

                posParams.Scale.Y = value;

                InvalidateCache();
                matrixIsDirty = true;
                worldMatrixCache.Invalidate();
            }
        }

        [Browsable(false)]
        public float ScaleZ
        {
            get => posParams.Scale.Z;
            set
            {
                if (GameMath.FPEqual(posParams.Scale.Z, value))
                {
                    return;
                }

                posParams.Scale.Z = value;

                InvalidateCache();
                matrixIsDirty = true;
                worldMatrixCache.Invalidate();
            }
        }

        /// <summary>
        /// Exposed in degrees but stored in radians. The value is converted before the FPEqual
        /// check, so setting 90 stores about 1.5708, and reading converts it back to 90.
        /// </summary>
        [Browsable(false)]
        public float RotationX
        {
            get => Matrix.Rad2Deg(posParams.Rotation.X);
            set
            {
                if (GameMath.FPEqual(posParams.Rotation.X, Matrix.Deg2Rad(value)))
                {
                    return;
                }

                posParams.Rotation.X = Matrix.Deg2Rad(value);

                InvalidateCache();
                matrixIsDirty = true;
                worldMatrixCache.Invalidate();
            }
        }

        [Browsable(false)]
        public float RotationY
        {
            get => Matrix.Rad2Deg(posParams.Rotation.Y);
            set
            {
                if (GameMath.FPEqual(posParams.Rotation.Y, Matrix.Deg2Rad(value)))
                {
                    return;
                }

                posParams.Rotation.Y = Matrix.Deg2Rad(value);

                InvalidateCache();
                matrixIsDirty = true;
                worldMatrixCache.Invalidate();
            }
        }

        [Browsable(false)]
        public float RotationZ
        {
            get => Matrix.Rad2Deg(posParams.Rotation.Z);
            set
            {
                if (GameMath.FPEqual(posParams.Rotation.Z, Matrix.Deg2Rad(value)))
                {
                    return;
                }

                posParams.Rotation.Z = Matrix.Deg2Rad(value);

                InvalidateCache();
                matrixIsDirty = true;
                worldMatrixCache.Invalidate();
            }
        }

        /// <summary>
        /// The vector setters compare with exact equality rather than FPEqual, so any differing
        /// component triggers the full invalidation.
        /// </summary>
        [Category("Transform")]
        public Vector3 Translation
        {
            get => posParams.Translation;
            set
            {
                if (posParams.Translation == value)
                {
                    return;
                }

                posParams.Translation = value;
                InvalidateCache();
                matrixIsDirty = true;
                worldMatrixCache.Invalidate();
            }
        }

        [Category("Transform")]
        public Vector3 Scale
        {
            get => posParams.Scale;
            set
            {
                if (posParams.Scale == value)
                {
                    return;
                }

                posParams.Scale = value;

                InvalidateCache();
                matrixIsDirty = true;
                worldMatrixCache.Invalidate();
            }
        }

        /// <summary>
        /// Converts the whole vector between degrees and radians, as the per-axis rotation
        /// properties do.
        /// </summary>
        [Category("Transform")]
        public Vector3 Rotation
        {
            get => Matrix.Rad2Deg(posParams.Rotation);
            set
            {
                if (posParams.Rotation == Matrix.Deg2Rad(value))
                {
                    return;
                }

                posParams.Rotation = Matrix.Deg2Rad(value);

                InvalidateCache();
                matrixIsDirty = true;
                worldMatrixCache.Invalidate();
            }
        }

        /// <summary>
        /// The Absolute properties decompose the refreshed world matrix from GetAbsoluteMatrix;
        /// AbsoluteRotation is returned in degrees.
        /// </summary>
        [Category("AbsoluteTransform")]
        public Vector3 AbsoluteTranslation => GetAbsoluteMatrix().GetTranslation();

        [Category("AbsoluteTransform")]
        public Vector3 AbsoluteScale => GetAbsoluteMatrix().GetScale();

        [Category("AbsoluteTransform")]
        public Vector3 AbsoluteRotation => Matrix.Rad2Deg(GetAbsoluteMatrix().GetRotation());

        /// <summary>
        /// Assigning goes through SetMask, so the isMask flags of the old and new masks are
        /// updated.
        /// </summary>
        [Category("Display")]
        public DisplayObject Mask
        {
            get => mask;
            set => SetMask(value);
        }

        [Category("Display")]
        public bool CacheAsBitmap { get; set; }

        [Category("Display")]
        public Ixtarex.Engine.UI.Flash.Display.BlendMode BlendMode { get; set; }

        /// <summary>
        /// Both accessors clone the array, so outside code cannot change the stored list by editing
        /// an array it passed in or got back. The clone is shallow, so the Filter objects
        /// themselves are shared.
        /// </summary>
        [Category("Display")]
        public virtual Filter[] Filters
        {
            get { return (Filter[]) filters.Clone(); }
            set { filters = (Filter[]) value.Clone(); }
        }
        #region Time and RenderManagement
        /// <summary>
        /// Sets the bitmap and bounds dirty flags on this object and recursively on every ancestor
        /// up to the root. Descendants are not touched, and the matrix caches are left to the
        /// callers.
        /// </summary>
        internal void InvalidateCache()
        {
            bitmapContentChanged = true;
            boundChanged = true;
            worldBoundChanged = true;
            if (Parent != null)
            {
                Parent.InvalidateCache();
            }
        }

        /// <summary>
        /// Walks from this object to the root and fails on the first node that is off stage, has
        /// Alpha exactly 0, is hidden, or has a Width or Height of exactly 0. Reading Width and
        /// Height can trigger UpdateLocalBounds on each node.
        /// </summary>
        internal bool GetAbsoluteVisible()
        {
            for (DisplayObject obj = this; obj != null; obj = obj.Parent)
            {
                if (obj.Stage == null || obj.Alpha == 0 || !obj.Visible || obj.Width == 0 || obj.Height == 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Empty in the base. Overriding it is what sets the Advance flag, and only then can the
        /// object become Advancing and be registered with its stage.
        /// </summary>
        public virtual void Advance(ref TimeSpan dt)
        {

        }

        #endregion
        #region Render

        /// <summary>
        /// When bitmapContentChanged is set, renders this object into its own BitmapData, then
        /// draws that bitmap. Objects with invalid LocalBounds draw nothing.
        /// </summary>
        void DisplayBitmapCache(DisplayParams displayParams)
        {
            if (!LocalBounds.IsValid)
            {
                return;
            }

            if (bitmapContentChanged)
            {
                Rectangle localBounds = LocalBounds;
                // The bitmap is replaced when its size differs from LocalBounds. The int casts
                // truncate sizes to whole pixels, so bounds 40.7 wide give a 40-pixel-wide bitmap.
                if (bitmapCache == null || bitmapCache.Width != localBounds.Width || bitmapCache.Height != localBounds.Height)
                {
                    if (bitmapCache != null)
                        bitmapCache.Dispose();
                    bitmapCache = new BitmapData((int)localBounds.Width, (int)localBounds.Height, true);
                }

                // CacheAsBitmap is switched off while drawing and restored afterwards. Display and
                // DisplayRender both branch on it, so with it off this object takes the normal
                // path instead of the cache branch.
                CacheAsBitmap = false;

                // Remove Translation or it will be applied twice.
                bitmapCache.Clear();
                // Moves the top-left corner of the bounds to the bitmap origin: bounds at (10, -5)
                // are drawn offset by (-10, 5). Display adds the same offset back when placing the
                // bitmap.
                Matrix tMatrix = Matrix.TranslationMatrix(new Vector3(-LocalBounds.X, -LocalBounds.Y, 0));
                bitmapCache.Draw(this, tMatrix);
                bitmapCache.RenderList();

                FlashEngine.Instance.RemoveDirtyBitmapData(bitmapCache);

                CacheAsBitmap = true;

                bitmapContentChanged = false;
            }

            bitmapCache.Display(displayParams);
        }

        /// <summary>
        /// Per-frame pass that queues work instead of drawing. A bitmap-cached object queues a
        /// single callback positioned by its bounds offset, its Matrix and the incoming matrix, and
        /// its DoDisplay is not called. Otherwise the world matrix is recomputed only if something
        /// upstream changed, combined with the incoming colour transform, and passed to DoDisplay.
        /// </summary>
        internal void Display(DisplayParams displayParams)
        {
            if (CacheAsBitmap)
            {
                // autocache
                DisplayParams bitmapParams = new DisplayParams(Matrix.TranslationMatrix(new Vector3(LocalBounds.X, LocalBounds.Y, 0)) * Matrix * displayParams.matrix,
                    ColorTransform.Identity, displayParams.blendMode, false, displayParams.displayCallbackList, DisplayMode.Normal);

                displayParams.displayCallbackList.Add(new DisplayCallback(this, bitmapParams));
                return;
            }

            // A change is flagged when this object's cache is dirty, when the caller reports a
            // changed matrix, or when the parent's world cache version differs from the snapshot.
            // The flag is passed on in the new DisplayParams so children recompute too.
            bool matrixHasChanged = worldMatrixCache.IsDirty
                || displayParams.matrixHasChanged
                || (Parent != null && parentWorldMatrixCache.VersionID != Parent.AbsoluteMatrixCache.VersionID);

            if (matrixHasChanged)
            {
                // Unlike GetAbsoluteMatrixCache, this path takes the matrix from displayParams and
                // keeps the parent's cache only as a version snapshot.
                parentWorldMatrixCache = Parent?.AbsoluteMatrixCache ?? MatrixCache.Default();

                worldMatrixCache.Matrix = Matrix * displayParams.matrix;
                worldMatrixInverseCache.Invalidate();
            }

            ColorTransform newColorTransform = colorTransform * displayParams.colorTransform;

            DisplayParams newDisplayParams = new DisplayParams(worldMatrixCache.Matrix, newColorTransform, displayParams.blendMode, 
                matrixHasChanged, displayParams.displayCallbackList, DisplayMode.Normal);

            // Filter bracketing: a BeginFiltering callback goes on the list before DoDisplay and
            // an EndFiltering callback after it, so the callbacks DoDisplay queues fall between
            // them. Types whose HandlesOwnFilters returns true skip this.
            if (filters.Length != 0 && !HandlesOwnFilters())
            {
                var localBounds = LocalBounds;

                DisplayParams filterParams = new DisplayParams(Matrix.Identity, ColorTransform.Identity, BlendMode.Normal, 
                    false, displayParams.displayCallbackList, DisplayMode.BeginFiltering);

                displayParams.displayCallbackList.Add(new DisplayCallback(this, filterParams));
                DoDisplay(newDisplayParams);

                filterParams.displayMode = DisplayMode.EndFiltering;

                displayParams.displayCallbackList.Add(new DisplayCallback(this, filterParams));
                
                return;
            }
            
            DoDisplay(newDisplayParams);
        }

        /// <summary>
        /// Executes one queued callback. Blend, mask and filter modes are handled before
        /// CacheAsBitmap is checked, so a cached object still runs its filter brackets. A Normal
        /// entry of a cached object draws the bitmap cache, and any other mode does nothing.
        /// </summary>
        unsafe internal void DisplayRender(DisplayParams displayParams)
        {
            if (displayParams.displayMode == DisplayMode.SetBlendMode)
            {
                FlashEngine.Instance.SetBlendMode(displayParams.blendMode.ToInt());
                return;
            }

            if (displayParams.displayMode == DisplayMode.DisableMask)
            {
                FlashEngine.Instance.DisableMask();
                return;
            }

            if (displayParams.displayMode == DisplayMode.BeginSubmitMask)
            {
                FlashEngine.Instance.BeginSubmitMask();
                return;
            }

            if (displayParams.displayMode == DisplayMode.EndSubmitMask)
            {
                FlashEngine.Instance.EndSubmitMask();
                return;
            }

            if (displayParams.displayMode == DisplayMode.BeginFiltering)
            {
                if (filters.Length != 0 && !HandlesOwnFilters())
                {
                    // Each filter's bytes, plus the blur parameters for a BlurFilter, stay pinned
                    // only for the duration of AddFilter. For other filters blurData is null, and
                    // fixed yields a null pointer.
                    foreach (var filter in filters)
                    {
                        var data = filter.ToByteArray();

                        var blurFilter = filter as BlurFilter;
                        var blurData = blurFilter == null ? null : blurFilter.BlurParamsToByteArray();
                        fixed (byte* ptr = data)
                        fixed (byte* blurPtr = blurData)
                        {
                            var filterParams = (IntPtr) ptr;
                            var blurParams = (IntPtr) blurPtr;
                            FlashEngine.Instance.AddFilter(filterParams, blurParams, (int) filter.ID);
                        }
                    }

                    var localBounds = LocalBounds;
                    // Begin and end both pass the local bounds edges as left, top, right and
                    // bottom; BeginFilter is called only after every filter has been added.
                    FlashEngine.Instance.BeginFilter(localBounds.X, localBounds.Y, localBounds.Right, localBounds.Bottom);
                }

                return;
            }

            if (displayParams.displayMode == DisplayMode.EndFiltering)
            {
                var localBounds = LocalBounds;
                FlashEngine.Instance.EndFilter(localBounds.X, localBounds.Y, localBounds.Right, localBounds.Bottom);
                return;
            }

            if (displayParams.displayMode == DisplayMode.DoHitShape)
            {
                DoHitShape(displayParams);
                return;
            }

            if (CacheAsBitmap)
            {
                DisplayBitmapCache(displayParams);
                return;
            }

            if (displayParams.displayMode == DisplayMode.Normal)
            {
                DoDisplay(displayParams);
                return;
            }
        }

        /// <summary>
        /// Returns true by default; AddToImplementsAdvanceCache flags a type only if it overrides
        /// this below DisplayObjectContainer.
        /// </summary>
        internal virtual bool PreRender()
        {
            return true;
        }

        internal virtual void DoHitShape(DisplayParams displayParams)
        {
        }

        internal virtual void DoDisplay(DisplayParams displayParams)
        {
        }

        /// <summary>
        /// Reflection check per runtime type. Advance counts as implemented when the public Advance
        /// found on the type is declared by a class other than the one that first declared it. A
        /// type that inherits DisplayObject's version gets no flag. PreRender is looked up among
        /// non-public instance methods. It counts only if it is overridden and the most-derived
        /// override is not DisplayObjectContainer's own, so a container subclass without its own
        /// PreRender is not flagged.
        /// </summary>
        private static ImplementedCallbacks AddToImplementsAdvanceCache(Type type)
        {
            ImplementedCallbacks callbacks = ImplementedCallbacks.None;
            MethodInfo advanceMI = type.GetMethod("Advance");
            if (advanceMI != null && advanceMI.GetBaseDefinition().DeclaringType != advanceMI.DeclaringType)
            {
                callbacks |= ImplementedCallbacks.Advance;
            }

            MethodInfo preRenderMI = type.GetMethod("PreRender", BindingFlags.Instance | BindingFlags.NonPublic);
            if (preRenderMI != null
                && preRenderMI.GetBaseDefinition().DeclaringType != preRenderMI.DeclaringType
                && preRenderMI.DeclaringType != typeof(DisplayObjectContainer))
            {
                callbacks |= ImplementedCallbacks.PreRender;
            }
            return callbacks;
        }

        #endregion

        #region Debug
        internal virtual void Trace(String padding)
        {
        }

        #endregion
        #region Picking

        /// <summary>
        /// Intersects the picking ray with this object's plane and hit-tests the resulting local
        /// point. Returns null when the ray misses or the point cannot be mapped back.
        /// </summary>
        public virtual DisplayObject GetTopMost(Matrix matrix, Line3 ray, bool mask = false)
        {
            bool intersects = false;
            var localPos = GetLocalPos(matrix, ray, out intersects);

            if (!intersects)
            {
                return null;
            }

            return GetTopMost(localPos);
        }

        /// <summary>
        /// Uses worldMatrixCache as left by the last Display or GetAbsoluteMatrixCache rather than
        /// refreshing it. The plane passes through the transformed origin, with the transformed Z
        /// axis as its normal. A NaN intersection, or a NaN after the inverse transform, means no
        /// hit; this is reported through intersects along with a default vector.
        /// </summary>
        internal Vector2 GetLocalPos(Matrix matrix, Line3 ray, out bool intersects)
        {
            Matrix absoluteMatrix = worldMatrixCache.Matrix;

            #region Plane computation

            Vector3 origin = absoluteMatrix * new Vector3(0, 0, 0);

            // We can use absoluteMatrix because the normal is not affected by the translation.
            Vector3 normal = absoluteMatrix.TransformNoTranslate(new Vector3(0, 0, 1));
            normal.Normalize();

            Plane plane = Plane.FromPointNormal(origin, normal);
            #endregion

            Vector3 worldPos = plane.IntersectWithLine(ray);

            if (worldPos.IsNaN)
            {
                intersects = false;
                return default(Vector2);
            }

            Vector3 localPos = AbsoluteMatrixInverseCache * worldPos;
            if (localPos.IsNaN)
            {
                intersects = false;
                return default(Vector2);
            }

            Vector2 localPos2D = new Vector2(localPos.X, localPos.Y);

            intersects = true;

            return localPos2D;
        }

        protected internal MatrixCache AbsoluteMatrixCache => worldMatrixCache;

        /// <summary>
        /// Computed on first use after each world matrix recomputation, which invalidates it.
        /// </summary>
        private Matrix AbsoluteMatrixInverseCache
        {
            get
            {
                if (worldMatrixInverseCache.IsDirty)
                {
                    worldMatrixInverseCache.Matrix = worldMatrixCache.Matrix.Inverse();
                }
                return worldMatrixInverseCache.Matrix;
            }
        }

        /// <summary>
        /// Base objects are never hit; subclasses override this to test localPos against their
        /// content.
        /// </summary>
        public virtual DisplayObject GetTopMost(Vector2 localPos)
        {
            return null;
        }

        internal virtual bool CanHandleTouchEvents()
        {
            return false;
        }

        #endregion

        /// <summary>
        /// Calls UpdateLocalBounds only after InvalidateCache has set boundChanged. WorldBounds is
        /// marked stale only if the new rectangle differs, so unchanged geometry keeps the cached
        /// world bounds.
        /// </summary>
        [Category("Size")]
        public Rectangle LocalBounds
        {
            get
            {
                if (boundChanged)
                {
                    var newBound = UpdateLocalBounds();

                    if (newBound != boundCache)
                    {
                        worldBoundChanged = true;
                        boundCache = newBound;
                    }
                    boundChanged = false;
                }
                return boundCache;
            }
        }

        /// <summary>
        /// Transforms LocalBounds by this object's own Matrix, which gives bounds in the parent's
        /// coordinate space rather than world space. Invalid bounds are returned unchanged.
        /// </summary>
        public Rectangle WorldBounds
        {
            get
            {
                if (worldBoundChanged)
                {
                    if (LocalBounds.IsValid)
                    {
                        worldBoundCache = Matrix * LocalBounds;
                    }
                    else
                    {
                        worldBoundCache = LocalBounds;
                    }

                    worldBoundChanged = false;
                }
                return worldBoundCache;
            }
        }

        /// <summary>
        /// Subclasses return their content rectangle; the base returns a default Rectangle.
        /// </summary>
        public virtual Rectangle UpdateLocalBounds()
        {
            return new Rectangle();
        }

        /// <summary>
        /// Capture phase, then target and bubble. Only the object and those ancestors that have a
        /// capture listener are collected; they are called root first while the event still bubbles
        /// and is not consumed. Example: for stage → panel → button with a capture listener on
        /// panel, panel's capture handler runs, then button receives bubbleFunc at Target, and
        /// DispatchEvent carries it up through panel and stage. An event with Bubbles false reaches
        /// no handler here.
        /// </summary>
        internal void DispatchCaptureEvent(FunctionDelegate captureFunc, FunctionDelegate bubbleFunc, object sender, Event e)
        {
            e.Phase = EventPhase.Capturing;
            e.Target = this;
            
            // Build the target -> root path.
            var path = new List<DisplayObject>();
            for (DisplayObject obj = this; obj != null; obj = obj.Parent)
            {
                if (obj.HasListener(captureFunc))
                {
                    path.Add(obj);
                }
            }

            // Dispatch in root -> target order.
            for (int i = path.Count - 1; i >= 0; --i)
            {
                if (e.Bubbles && !e.Consumed)
                {
                    path[i].DispatchEventWithoutBubbling(captureFunc, sender, e);
                }
            }

            if (e.Bubbles)
            {
                e.Phase = EventPhase.Target;
                DispatchEvent(bubbleFunc, sender, e);
            }
        }

        /// <summary>
        /// After local handlers run, a bubbling event in any phase other than None moves to
        /// Bubbling and is forwarded to the parent, recursing up to the root. Phase None keeps a
        /// dispatch local.
        /// </summary>
        internal override void DispatchEvent(FunctionDelegate func, object sender, Event e)
        {
            base.DispatchEvent(func, sender, e);

            if (e.Phase != EventPhase.None && e.Bubbles && Parent != null)
            {
                e.Phase = EventPhase.Bubbling;
                Parent.DispatchEvent(func, sender, e);
            }
        }

        /// <summary>
        /// Runs only this object's handlers, so each capture-phase call does not bubble up the
        /// chain again.
        /// </summary>
        private void DispatchEventWithoutBubbling(FunctionDelegate func, object sender, Event e)
        {
            base.DispatchEvent(func, sender, e);
        }

        /// <summary>
        /// On attach, stage is set before AddedToStage so handlers can read it. On detach,
        /// RemovedFromStage and the stage notification run before stage is cleared. In both cases
        /// UpdateAdvancing then registers or unregisters the object with the stage.
        /// </summary>
        internal virtual void SetStage(Stage value)
        {
            if (value != null)
            {
                stage = value;
                var addedToStageHandler = AddedToStage;
                if (addedToStageHandler != null)
                {
                    addedToStageHandler(this, new EventArgs());
                }

                stage.OnHierarchyChanged(this, true);
            }
            else
            {
                var removedFromStageHandler = RemovedFromStage;
                if (removedFromStageHandler != null)
                {
                    removedFromStageHandler(this, new EventArgs());
                }

                stage.OnHierarchyChanged(this, false);
                stage = null;
            }
            UpdateAdvancing();
        }

        /// <summary>
        /// Recomputes Advancing and notifies only when it changes.
        /// </summary>
        private void UpdateAdvancing()
        {
            var oldAdvancing = Advancing;
            Advancing = ImplementsAdvance && Stage != null && NeedsAdvance;
            if (Advancing != oldAdvancing)
            {
                OnAdvancingChanged();
            }
        }
        
        /// <summary>
        /// When the stage differs from the one last notified, the old stage is told the object
        /// stopped advancing before the new one gets the current status. Example: an advancing
        /// object detached from stage A makes A receive false; with no new stage, nothing else is
        /// notified.
        /// </summary>
        private void OnAdvancingChanged()
        {
            if (Stage != advancingStage)
            {
                advancingStage?.OnDisplayObjectAdvancingStatusChanged(this, false);
                advancingStage = Stage;
            }
            advancingStage?.OnDisplayObjectAdvancingStatusChanged(this, Advancing);
        }
        
        /// <summary>
        /// Clears isMask on the previous mask before flagging the new one, so reassigning the same
        /// mask leaves it flagged. Null removes masking.
        /// </summary>
        internal void SetMask(DisplayObject newMask)
        {
            if (mask != null)
            {
                mask.isMask = false;
            }

            if (newMask != null)
            {
                newMask.isMask = true;
            }

            mask = newMask;
            InvalidateCache();
        }

        /// <summary>
        /// Starts as an empty array so Display and DisplayRender can read Length without a null
        /// check.
        /// </summary>
        protected Filter[] filters = new Filter[0];

        /// <summary>
        /// Subclasses that render their own filters return true to skip the BeginFiltering and
        /// EndFiltering bracket.
        /// </summary>
        internal virtual bool HandlesOwnFilters()
        {
            return false;
        }

        public virtual void InnerPropertyChanged(object innerObject)
        {
        }
    }
}
