/*
 * Lets callers write obj.GetRoot() or container.GetChildsByType<T>() in place of the static calls.
 * Each method hands its argument unchanged to DisplayObjectUtilities and returns that result. A
 * Stage argument picks the Stage overload of GetRoot.
 */
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Managers;

namespace UserInterface.Utilities
{
    /// <summary>
    /// Extension forms of DisplayObjectUtilities, which does the work.
    /// </summary>
    public static class DisplayObjectExtensions
    {
        public static RootManager GetRoot(this DisplayObject displayObject)
        {
            return DisplayObjectUtilities.GetRoot(displayObject);
        }

        public static RootManager GetRoot(this Stage stage)
        {
            return DisplayObjectUtilities.GetRoot(stage);
        }

        public static List<T> GetChildsByType<T>(this DisplayObjectContainer parent)
        {
            return DisplayObjectUtilities.GetChildsByType<T>(parent);
        }
    }
}
