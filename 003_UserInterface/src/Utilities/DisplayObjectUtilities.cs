/*
 * Static helpers that walk the display tree. They find the root manager through an object's stage,
 * test ancestry and visibility by climbing Parent links, and collect descendants or the nearest
 * ancestor of a given type.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using System.Linq;
using System.Collections.Generic;
using UserInterface.Managers;
using UserInterface.Config;
using Ixtarex.Engine;

namespace UserInterface.Utilities
{
    //allow our dlls to interact with these dll-depending classes
    public class DisplayObjectUtilities
    {
        public static RootManager GetRoot(DisplayObject displayObject)
        {
            if (displayObject == null)
                return null;

            // An object not on a stage has a null Stage, so the result is null.
            return GetRoot(displayObject.Stage);
        }//eof

        public static RootManager GetRoot(Stage stage)
        {
            if (stage == null)
                return null;

            // The root is the stage child named Global.RootName; the as cast yields null if that
            // child is not a RootManager.
            var rootMenu = stage.GetChildByName(Global.RootName) as RootManager;
            return rootMenu;
        }//eof

        public static bool IsDisplayObjectOrChildOf(DisplayObject displayObject, DisplayObject targetParent)
        {
            return (displayObject == targetParent || IsDisplayObjectChildOf(displayObject, targetParent));
        }//eof

        public static bool IsDisplayObjectChildOf(DisplayObject displayObject, DisplayObject targetParent)
        {
            // The stage has no ancestor, and if the target is the stage itself, any staged object
            // counts as its child.
            if (displayObject == null || targetParent == null || displayObject == displayObject.Stage)
				return false;

            if (targetParent == displayObject.Stage)
				return true;

			// Climbs the parent chain and stops at the stage, which is checked separately above.
			for (DisplayObjectContainer objParent = displayObject.Parent; objParent != displayObject.Stage; objParent = objParent.Parent)
			{
				if (objParent == targetParent)
					return true;
			}

            return false;
        }//eof

        /// <summary>
        /// Depth-first and pre-order: each matching child is listed before its matching
        /// descendants, and siblings keep their display-list order.
        /// </summary>
        public static List<T> GetChildsByType<T>(DisplayObjectContainer parent)
        {
            List<T> list = new List<T>();
            List<T> listRec = new List<T>();

            foreach (DisplayObject child in parent.Children)
            {
                if (child is T)
                    list.Add((T)(object)child);

                if (child is DisplayObjectContainer)
                {
                    listRec = GetChildsByType<T>(child as DisplayObjectContainer);

                    if (listRec.Count > 0)
                        list = list.Concat(listRec).ToList();
                }
            }

            return list;
        }

        /// <summary>
        /// Returns the nearest ancestor of type T, climbing until Parent is null, or default(T) if
        /// none matches.
        /// </summary>
        public static T GetParentByType<T>(DisplayObject displayObject) where T : DisplayObjectContainer
        {
            if (displayObject == null || displayObject == displayObject.Stage)
                return default(T);

            if (displayObject.Parent is T)
                return displayObject.Parent as T;

            while (displayObject.Parent != null)
            {
                displayObject = displayObject.Parent;
                if (displayObject.Parent is T)
                    return displayObject.Parent as T;
            }

            return default(T);
        }//eof

        /// <summary>
        /// True only if the target is on a stage and it and every ancestor up to the top have
        /// Visible set.
        /// </summary>
        public static bool IsTargetAbsoluteVisible(DisplayObject target)
        {
            if (target.Stage == null)
                return false;

            do
            {
                if (!target.Visible)
                    return false;

                target = target.Parent;
            }
            while (target != null);

            return true;
        }
    } //eoc
} //eon
