/*
 * Resolution holds a screen width and height as two integer fields, both set together by its
 * constructor.
 */
using Ixtarex.Aspects;
using UserInterface.Managers;

namespace UserInterface.Bridges.Setting {
    public struct Resolution {
        public int Width;
        public int Height;
        public Resolution(int width, int height) {
            Width = width;
            Height = height;
        }
    }
}
