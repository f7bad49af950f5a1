using System;
using System.Collections.Generic;

namespace com.ibm.team.foundation.ui.registry
{
    /// <summary>
    /// The elements a context menu is asked for, with the view they were selected in.
    /// SelectedElements is an array of the element type given to Create, so it can be cast to it.
    /// </summary>
    public class Selection
    {
        private Selection(object parentView, object[] selectedElements)
        {
            ParentView = parentView;
            SelectedElements = selectedElements;
        }

        public static Selection Create<T>(object parentView, IEnumerable<T> elements)
        {
            List<T> list = elements == null ? new List<T>() : new List<T>(elements);
            if (typeof(T).IsValueType)
            {
                return new Selection(parentView, list.ConvertAll(e => (object) e).ToArray());
            }
            return new Selection(parentView, (object[]) (object) list.ToArray());
        }

        /// <summary>The view (tree, list, window) the elements were selected in; may be null.</summary>
        public object ParentView { get; private set; }

        public object[] SelectedElements { get; private set; }

        public int Count
        {
            get { return SelectedElements.Length; }
        }

        /// <returns>whether the selection is not empty and every element is of that type (or derives from it)</returns>
        public bool AreAllOfType(Type type)
        {
            if (SelectedElements.Length == 0)
            {
                return false;
            }
            foreach (object element in SelectedElements)
            {
                if (element == null || !type.IsInstanceOfType(element))
                {
                    return false;
                }
            }
            return true;
        }

        /// <returns>whether the selection is not empty and its elements are of one runtime type</returns>
        public bool AreAllOfSameType()
        {
            return ElementType != null;
        }

        /// <summary>The runtime type shared by all elements, or null when they differ or none is selected.</summary>
        public Type ElementType
        {
            get
            {
                Type type = null;
                foreach (object element in SelectedElements)
                {
                    if (element == null || (type != null && element.GetType() != type))
                    {
                        return null;
                    }
                    type = element.GetType();
                }
                return type;
            }
        }
    }
}
