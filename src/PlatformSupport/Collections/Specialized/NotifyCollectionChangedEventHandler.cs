/*
 * Declares, in the Specialized namespace, a handler signature that takes the sender and the change
 * arguments.
 */
using System;
using System.Collections.Specialized;
using PlatformSupport.Collections.ObjectModel;
namespace PlatformSupport.Collections.Specialized
{
    public delegate void NotifyCollectionChangedEventHandler(Object sender, NotifyCollectionChangedEventArgs e);
}
