using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Gardaria.Core
{
    public static partial class Infrastructure
    {
        /// <summary>
        /// An observable collection that takes many items with one Reset notice instead of one per
        /// item.
        /// </summary>
        public class ObservableList<T> : ObservableCollection<T>
        {
            public void AddRange(IEnumerable<T> items)
            {
                foreach (var item in items)
                    Items.Add(item);
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
                OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }

            /// <summary>
            /// Replaces the whole content with the given items.
            /// </summary>
            public void Reset(IEnumerable<T> items)
            {
                Items.Clear();
                AddRange(items);
            }
        }
    }
}
