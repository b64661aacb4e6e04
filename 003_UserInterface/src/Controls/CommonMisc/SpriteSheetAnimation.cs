/*
 * Plays a sprite sheet frame by frame by sliding the whole sheet behind a fixed mask one cell in
 * size. ShowFrame moves the sheet and records CurrentFrame. Play starts an endlessly repeating
 * tween whose repeat callback, NextFrame, advances one cell every _frameDuration milliseconds.
 * Stop kills that tween, and IsPlaying reports whether one exists. Removing the sprite from the
 * stage also stops it.
 */
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Utilities;

namespace UserInterface.Controls.CommonMisc
{
    /// <summary>
    /// Plays the cells of a sprite sheet (columns x rows, read row by row) one after another,
    /// frameDuration milliseconds each. Only the current cell shows, through a cell-sized mask.
    /// Without loop it stops on the last cell.
    /// </summary>
    public class SpriteSheetAnimation : Sprite
    {
        private readonly int _columns;
        private readonly int _rows;
        private readonly int _frameDuration;
        private readonly bool _loop;

        private Sprite mc_holder;
        private BitmapBase mc_sheet;
        private Sprite mc_mask;
        private TweenLite _tween;

        public int CurrentFrame { get; private set; }

        public bool IsPlaying
        {
            get { return _tween != null; }
        }

        private int FrameCount
        {
            get { return _columns * _rows; }
        }

        private float CellWidth
        {
            get { return mc_sheet.Bitmap.BitmapData != null ? (float)mc_sheet.Bitmap.BitmapData.Width / _columns : 0f; }
        }

        private float CellHeight
        {
            get { return mc_sheet.Bitmap.BitmapData != null ? (float)mc_sheet.Bitmap.BitmapData.Height / _rows : 0f; }
        }

        public SpriteSheetAnimation(string sheetPath, int columns, int rows, int duration = 50, bool loop = true)
        {
            // Columns and rows below 1 are raised to 1, so FrameCount is at least 1 and the modulo
            // in NextFrame never divides by zero.
            _columns = columns < 1 ? 1 : columns;
            _rows = rows < 1 ? 1 : rows;
            _frameDuration = duration;
            _loop = loop;
            MouseEnabled = false;
            MouseChildren = false;

            mc_holder = new Sprite();
            mc_holder.Name = "mc_holder";
            AddChild(mc_holder);

            mc_sheet = new BitmapBase(sheetPath);
            mc_sheet.Name = "mc_sheet";
            mc_holder.AddChild(mc_sheet);

            // The mask takes its size from the bitmap once, here. If the bitmap has no data yet,
            // CellWidth and CellHeight return 0.
            mc_mask = Draw.DrawRectangle(CellWidth, CellHeight, 0xFFFFFF);
            mc_mask.Name = "mc_mask";
            mc_holder.AddChild(mc_mask);
            // The mask sits at the holder's origin and never moves, so only the cell that
            // ShowFrame slides under it stays visible.
            mc_sheet.Mask = mc_mask;

            ShowFrame(0);
            // Kills the repeating tween once the sprite is off the stage, so NextFrame stops
            // firing for a sprite that is gone.
            RemovedFromStage += (sender, e) => Stop();
        }

        /// <summary>
        /// Starts again from the first cell.
        /// </summary>
        public void Play()
        {
            Stop();
            ShowFrame(0);
            // The tween animates no values. It only serves as a timer: each of its endless repeats
            // calls NextFrame once.
            _tween = TweenLite.To(this, _frameDuration, new TweenLiteArgs(repeat: -1, onRepeat: NextFrame, cancellationToken: this));
        }

        public void Stop()
        {
            if (_tween != null)
            {
                _tween.Kill();
                _tween = null;
            }
        }

        /// <summary>
        /// Puts the middle of a cell on this sprite's origin.
        /// </summary>
        public void Center()
        {
            mc_holder.X = CellWidth * -0.5f;
            mc_holder.Y = CellHeight * -0.5f;
        }

        private void NextFrame(ITween tween, object param)
        {
            // Without loop, reaching the last cell stops the tween and leaves that cell showing.
            if (CurrentFrame + 1 >= FrameCount && !_loop)
            {
                Stop();
                return;
            }
            ShowFrame((CurrentFrame + 1) % FrameCount);
        }

        private void ShowFrame(int frame)
        {
            CurrentFrame = frame;
            // Cells run left to right, then row by row. With 4 columns and frame 5, X is -1 cell
            // width and Y is -1 cell height.
            mc_sheet.X = -(frame % _columns) * CellWidth;
            mc_sheet.Y = -(frame / _columns) * CellHeight;
        }
    }
}
