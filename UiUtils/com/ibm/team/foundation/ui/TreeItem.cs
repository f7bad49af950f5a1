using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace com.ibm.team.foundation.ui
{
    /// <summary>
    /// A node of a tree that a CustomTreeView shows: a name, an image, the object it stands for
    /// (its Handle) and its sub items. The sub items may be changed from worker threads.
    /// </summary>
    public class TreeItem : INotifyPropertyChanged
    {
        private readonly WorkerThreadObservableCollection<TreeItem> subItems = new WorkerThreadObservableCollection<TreeItem>();
        private string name;
        private Uri image;

        /// <param name="parent">the item it will be put under, or null for a root</param>
        /// <param name="handle">the object the item stands for</param>
        public TreeItem(string name, Uri image, TreeItem parent, object handle)
        {
            this.name = name;
            this.image = image;
            Parent = parent;
            Handle = handle;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }

        public Uri Image
        {
            get { return image; }
            set
            {
                image = value;
                OnPropertyChanged("Image");
            }
        }

        public TreeItem Parent { get; private set; }

        public object Handle { get; protected set; }

        public IList<TreeItem> SubItems
        {
            get { return subItems; }
        }

        public void Add(TreeItem item)
        {
            item.Parent = this;
            subItems.Add(item);
        }

        public void Remove(TreeItem item)
        {
            subItems.Remove(item);
        }

        public void Clear()
        {
            subItems.Clear();
        }

        /// <returns>the first sub item that stands for the handle, or null</returns>
        public TreeItem FindSubItem(object handle)
        {
            foreach (TreeItem item in subItems)
            {
                if (item.Handle != null && item.Handle.Equals(handle))
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Puts the item under the parent, its sub items kept in the order of their names
        /// (ignoring case); an item goes after those of the same name.
        /// </summary>
        public static void InsertByName(TreeItem parent, TreeItem item)
        {
            int index = 0;
            while (index < parent.subItems.Count
                && string.Compare(parent.subItems[index].Name, item.Name, true, CultureInfo.CurrentCulture) <= 0)
            {
                index++;
            }
            item.Parent = parent;
            parent.subItems.Insert(index, item);
        }

        public override string ToString()
        {
            return name;
        }

        protected void OnPropertyChanged(string property)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(property));
            }
        }
    }
}
