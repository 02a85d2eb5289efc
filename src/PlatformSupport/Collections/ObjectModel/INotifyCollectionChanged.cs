/*
 * Defines a collection-change event contract: implementers expose CollectionChanged, whose
 * handlers receive the sender object and a NotifyCollectionChangedEventArgs.
 */
using System;
using System.Collections.Specialized;
using PlatformSupport.Collections.Specialized;

namespace PlatformSupport.Collections.ObjectModel
{
    public delegate void NotifyCollectionChangedEventHandler(Object sender, NotifyCollectionChangedEventArgs e);
    public interface INotifyCollectionChanged
    {
        event NotifyCollectionChangedEventHandler CollectionChanged;
    }
}
