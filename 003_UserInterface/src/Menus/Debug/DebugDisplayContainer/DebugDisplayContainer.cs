/*
 * Mirrors the debug texts held by the world's global DebugDisplayComponent as draggable
 * DebugDisplayText children, one per text id. Init fetches the component and shows or hides the
 * whole container from a static flag, which DebugChanged events check again later. Each
 * OnTextModified event re-syncs the one id it names through UpdateDisplayText.
 */
using System.Collections.Generic;
using System.Linq;
using Game;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Menus.Debug.DebugDisplayContainer.Controls;
using Ixtarex.Aspects;

namespace UserInterface.Menus.Debug.DebugDisplayContainer
{
    public class DebugDisplayContainer : ContainerBase
    {
        private DebugDisplayComponent _displayComponent;

        private Dictionary<int, DebugDisplayText> _textsById;

        public DebugDisplayContainer()
        {
            Name = "ui_debugDisplayText";
        }

        protected override void Init()
        {
            base.Init();

            _displayComponent = this.Stage.World.GetGlobalComponent<DebugDisplayComponent>();
            _textsById = new Dictionary<int, DebugDisplayText>();

            if (DebugDisplayComponent.ShowDebugDisplayTexts)
            {
                Show();
            }
            else
            {
                Hide();
            }
        }

        protected override void Destroy()
        {
            base.Destroy();

            _displayComponent = null;

            // Children are detached before the map is cleared, so no display text stays on the
            // container after destruction.
            foreach (var text in _textsById)
            {
                RemoveChild(text.Value);
            }
            _textsById.Clear();
        }

        protected override void RegisterEventListeners()
        {
            base.RegisterEventListeners();

            _displayComponent.OnTextModified += TextModifiedHandler;
            Root.GlobalEventDispatcher.DebugChanged += DebugChangedHandler;
        }

        protected override void UnregisterEventListeners()
        {
            base.UnregisterEventListeners();

            _displayComponent.OnTextModified -= TextModifiedHandler;
            Root.GlobalEventDispatcher.DebugChanged -= DebugChangedHandler;
        }

        private void TextModifiedHandler(DebugDisplayComponent swf, int id)
        {
            UpdateDisplayText(id);
        }

        private void DebugChangedHandler(EventDispatcher sender, Event e)
        {
            if (DebugDisplayComponent.ShowDebugDisplayTexts)
            {
                Show();
            }
            else
            {
                Hide();
            }
        }

        private void UpdateDisplayText(int id)
        {
            // A null result means the id no longer has text; this leads to removal below, or to
            // nothing if no display exists for the id yet.
            DebugDisplayComponent.TextInfo textInfo = _displayComponent.GetDebugTexts().FirstOrDefault(x=>x.Id == id);

            DebugDisplayText displayText;
            if (!_textsById.TryGetValue(id, out displayText))
            {
                if (textInfo == null)
                {
                    return;
                }

                // Position is copied only at creation, so later changes to the info's X or Y do
                // not move the panel, and neither updates nor drags are overwritten.
                displayText = new DebugDisplayText();
                // Example: id 7 gives the name mc_displayText_7.
                displayText.Name = "mc_displayText_" + id;
                displayText.X = (float)textInfo.X;
                displayText.Y = (float)textInfo.Y;

                AddChild(displayText);
                _textsById.Add(id, displayText);
            }

            // Reached only for an id that already had a display text, because the creation branch
            // returns on null info.
            if (textInfo == null)
            {
                RemoveChild(displayText);
                _textsById.Remove(id);
                return;
            }

            // BackgroundColor is assigned before Text, so the background exists even when the text
            // is unchanged and the Text setter returns early.
            displayText.BackgroundColor = 0xFF;
            displayText.ScaleX = displayText.ScaleY = (float)textInfo.Scale;
            displayText.TextColor = 0xFFFFFF;
            displayText.Text = textInfo.Text;
        }
    }
}
