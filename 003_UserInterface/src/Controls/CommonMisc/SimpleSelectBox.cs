/*
 * A drop-down selector made of a button and a list that slides between a hidden spot above the
 * button (Y = minus its own height) and a shown spot just below it (Y = the button's height). A
 * mask sprite placed at the button's bottom edge clips the list so only the part below the button
 * is visible. The item events and properties pass straight through to the inner list, so handlers
 * end up attached to that list. Setting ItemCount rebuilds the mask and closes the box, so the
 * mask only matches the list after a count has been set. Tapping the button toggles open and
 * closed, and selecting an item closes it.
 */
namespace UserInterface.Controls.CommonMisc
{
    using Ixtarex.Engine.UI.Controls;
    using Ixtarex.Engine.UI.Controls.List;
    using Ixtarex.Engine.UI.Flash.Display;
    using System;
    using UserInterface.Components;

    internal class SimpleSelectBox : ContainerBase
    {
        /// <summary>
        /// Open flag toggled by the button handler and cleared by item selection and SetMask; it is
        /// the only record of which position the list was last moved to.
        /// </summary>
        private bool _isOpen;
        protected System.Type _itemType;
        protected ButtonBase btn_open;
        protected ListBase list_items;
        protected Sprite mc_mask;

        /// <summary>
        /// Like the other item events below, these accessors subscribe to the inner list directly,
        /// so the sender a handler receives is that list, not this box.
        /// </summary>
        public event ItemCreatedDelegate ItemCreated
        {
            add
            {
                this.list_items.ItemCreated += value;
            }
            remove
            {
                this.list_items.ItemCreated -= value;
            }
        }

        public event EventHandler ItemCountSet
        {
            add
            {
                this.list_items.ItemCountSet += value;
            }
            remove
            {
                this.list_items.ItemCountSet -= value;
            }
        }

        public event ItemDataDelegate ItemData
        {
            add
            {
                this.list_items.ItemData += value;
            }
            remove
            {
                this.list_items.ItemData -= value;
            }
        }

        public event ItemDeselectDelegate ItemDeselect
        {
            add
            {
                this.list_items.ItemDeselect += value;
            }
            remove
            {
                this.list_items.ItemDeselect -= value;
            }
        }

        public event ItemDisposedDelegate ItemDisposed
        {
            add
            {
                this.list_items.ItemDisposed += value;
            }
            remove
            {
                this.list_items.ItemDisposed -= value;
            }
        }

        public event ItemHoldDelegate ItemHold
        {
            add
            {
                this.list_items.ItemHold += value;
            }
            remove
            {
                this.list_items.ItemHold -= value;
            }
        }

        public event ItemSelectDelegate ItemSelect
        {
            add
            {
                this.list_items.ItemSelect += value;
            }
            remove
            {
                this.list_items.ItemSelect -= value;
            }
        }

        public event ItemTapDelegate ItemTap
        {
            add
            {
                this.list_items.ItemTap += value;
            }
            remove
            {
                this.list_items.ItemTap -= value;
            }
        }

        public Ixtarex.Engine.UI.Controls.ListView.CreateItemDelegate CreateItemFunction
        {
            get
            {
                return this.list_items.CreateItemFunction;
            }
            set
            {
                this.list_items.CreateItemFunction = value;
            }
        }

        public ButtonBase Btn_open
        {
            get
            {
                return this.btn_open;
            }
            private set
            {
            }
        }

        /// <summary>
        /// Setting IsOpen only changes the flag; the list's Y is not moved, so the flag and what is
        /// shown can disagree if set from outside.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                return this._isOpen;
            }
            set
            {
                this._isOpen = value;
            }
        }

        /// <summary>
        /// Setting the count also rebuilds the mask from the list's new size and forces the box
        /// closed.
        /// </summary>
        public int ItemCount
        {
            get
            {
                return this.list_items.ItemCount;
            }
            set
            {
                this.list_items.ItemCount = value;
                this.SetMask();
            }
        }

        public int SelectedIndex
        {
            get
            {
                return this.list_items.SelectedIndex;
            }
            set
            {
                this.list_items.SelectedIndex = value;
            }
        }

        /// <summary>
        /// The list is added before the button, so the button draws over it; the mask sprite is
        /// only created here and is first used in SetMask.
        /// </summary>
        public SimpleSelectBox(ButtonBase button, System.Type itemType)
        {
            this.btn_open = button;
            this._itemType = itemType;
            this.mc_mask = new Sprite();
            this.mc_mask.Name = "mc_mask";
            this.list_items = new ListBase(this._itemType);
            this.list_items.Name = "list_items";
            base.AddChild(this.list_items);
            base.AddChild(this.btn_open);
        }

        /// <summary>
        /// Moving the list up by its full height puts it entirely above the mask, hiding it after a
        /// pick.
        /// </summary>
        protected virtual void ItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            this.list_items.Y = -this.list_items.Height;
            this.IsOpen = false;
        }

        /// <summary>
        /// Each subscription here has a matching removal in UnregisterEventListeners, so the two
        /// must be edited together.
        /// </summary>
        protected override void RegisterEventListeners()
        {
            this.btn_open.TouchEnd += new TouchEventHandler(this.SelectedBtnTouchEndHandler);
            this.list_items.ItemSelect += new ItemSelectDelegate(this.ItemSelectHandler);
        }

        protected override void UnregisterEventListeners()
        {
            this.btn_open.TouchEnd -= new TouchEventHandler(this.SelectedBtnTouchEndHandler);
            this.list_items.ItemSelect -= new ItemSelectDelegate(this.ItemSelectHandler);
        }

        /// <summary>
        /// Example: with a button 60 high and a list 300 high, opening sets list Y to 60 and
        /// closing sets it to -300; the flag flips after the move.
        /// </summary>
        protected virtual void SelectedBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (this.IsOpen)
            {
                this.list_items.Y = -this.list_items.Height;
            }
            else
            {
                this.list_items.Y = this.btn_open.Height;
            }
            this.IsOpen = !this.IsOpen;
        }

        /// <summary>
        /// The mask rectangle is drawn at the list's current width and height from the origin, then
        /// placed at the button's bottom edge, so the visible window is exactly one list-height
        /// tall below the button; the fill colour only gives the mask its shape.
        /// </summary>
        protected virtual void SetMask()
        {
            this.mc_mask.Graphics.BeginFill(0xffffu);
            this.mc_mask.Graphics.DrawRect(0f, 0f, this.list_items.Width, this.list_items.Height);
            this.mc_mask.Graphics.EndFill();
            this.list_items.Y = -this.list_items.Height;
            this.mc_mask.Y = this.btn_open.Height;
            this.list_items.Mask = this.mc_mask;
            this.IsOpen = false;
        }
    }
}
