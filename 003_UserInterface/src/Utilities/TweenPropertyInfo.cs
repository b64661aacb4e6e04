/*
 * Pairs a field-or-property handle with an original value and a factor, both stored as untyped
 * objects.
 */
using Ixtarex.Util;

namespace UserInterface.Utilities
{
    internal class TweenPropertyInfo
    {
        public FieldOrPropertyInfo pi;
        public object originalValue;
        public object factor;

        public TweenPropertyInfo(FieldOrPropertyInfo pi, object v1, object v2)
        {
            this.pi = pi;
            originalValue = v1;
            factor = v2;
        }
    }
}
