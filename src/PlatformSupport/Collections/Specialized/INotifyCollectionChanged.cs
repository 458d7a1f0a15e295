/*
 * Provides a collection-change notification contract. The event passes the sender and args that
 * carry the kind of change, one of five NotifyCollectionChangedAction values.
 */
using System;

namespace PlatformSupport.Collections.Specialized
{
    public interface INotifyCollectionChanged
    {
        event NotifyCollectionChangedEventHandler CollectionChanged;
    }

    public delegate void NotifyCollectionChangedEventHandler(Object sender, NotifyCollectionChangedEventArgs e);

    public class NotifyCollectionChangedEventArgs : EventArgs
    {
        public NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction action)
        {
            Action = action;
        }

        /// <summary>
        /// This get-only auto property can only be assigned in the constructor, and no items or
        /// indices travel with it.
        /// </summary>
        public NotifyCollectionChangedAction Action { get; }
    }

    public enum NotifyCollectionChangedAction
    {
        Add,
        Remove,
        Replace,
        Move,
        Reset
    }
}
