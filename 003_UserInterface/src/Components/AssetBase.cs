using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Components
{
    /// <summary>
    /// A BitmapBase shown at a native scale, or fitted to a fixed box when built with a width and
    /// height. The async flag is kept for the callers that ask for loading off the first frame;
    /// the image is loaded when Img is set either way.
    /// </summary>
    public class AssetBase : BitmapBase
    {
        private float? _boxWidth;
        private float? _boxHeight;
        private float _nativeScale = 1f;

        public bool AsyncLoading { get; private set; }

        public AssetBase() : base(null) {}

        public AssetBase(string img) : base(null)
        {
            Img = img;
        }

        public AssetBase(float nativeScale, bool asyncLoading) : base(null)
        {
            NativeScale = nativeScale;
            AsyncLoading = asyncLoading;
        }

        public AssetBase(string img, float nativeScale, bool asyncLoading) : this(nativeScale, asyncLoading)
        {
            Img = img;
        }

        public AssetBase(float width, float height, bool asyncLoading) : base(null)
        {
            _boxWidth = width;
            _boxHeight = height;
            AsyncLoading = asyncLoading;
        }

        public AssetBase(string img, float width, float height, bool asyncLoading) : this(width, height, asyncLoading)
        {
            Img = img;
        }

        /// <summary>
        /// Loads through BitmapBase, then applies the native scale or the fixed box.
        /// </summary>
        public new string Img
        {
            get { return base.Img; }
            set
            {
                base.Img = value;
                Fit();
            }
        }

        public BitmapData BitmapData
        {
            get { return Bitmap.BitmapData; }
        }

        /// <summary>
        /// Scale of the bitmap inside this asset; ignored when a fixed box is set.
        /// </summary>
        public float NativeScale
        {
            get { return _nativeScale; }
            set
            {
                _nativeScale = value;
                Fit();
            }
        }

        /// <summary>
        /// The shown size of the image: the fixed box when there is one, otherwise the bitmap's
        /// size times NativeScale (0 while nothing is loaded).
        /// </summary>
        public float NativeWidth
        {
            get { return _boxWidth ?? (BitmapData != null ? BitmapData.Width * _nativeScale : 0f); }
        }

        public float NativeHeight
        {
            get { return _boxHeight ?? (BitmapData != null ? BitmapData.Height * _nativeScale : 0f); }
        }

        private void Fit()
        {
            if (_boxWidth.HasValue && BitmapData != null && BitmapData.Width > 0 && BitmapData.Height > 0)
            {
                Bitmap.ScaleX = _boxWidth.Value / BitmapData.Width;
                Bitmap.ScaleY = _boxHeight.Value / BitmapData.Height;
            }
            else if (!_boxWidth.HasValue)
            {
                Bitmap.ScaleX = _nativeScale;
                Bitmap.ScaleY = _nativeScale;
            }
        }
    }
}
