namespace UserInterface.Menus.Main
{
    /// <summary>
    /// TweenMax vars of the glint a mode button plays when tapped: contrast and brightness rise
    /// and fall back (yoyo) Repeat more times. TweenMax reads these properties by name.
    /// </summary>
    public class RepeatGlint
    {
        public float Contrast { get; }
        public float Brightness { get; }
        public int Repeat { get; }
        public bool UseYoyo { get; }

        public RepeatGlint(float contrast, float brightness, int repeat, bool useYoyo)
        {
            Contrast = contrast;
            Brightness = brightness;
            Repeat = repeat;
            UseYoyo = useYoyo;
        }
    }
}
