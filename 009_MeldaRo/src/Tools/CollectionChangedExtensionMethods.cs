/*
 * Turns collection-change notifications into per-item work. OnUpdateCollection builds a handler
 * that calls add or remove for each item an event brings, and SynchronizeCollectionTo builds one
 * that repeats each change on a second collection. Both wrap their handler in a
 * CollectionSynchronizer, which attaches or detaches it and can replay the collection's current
 * items through it as synthetic Add or Remove events. A handler attached at creation sees only
 * later changes, so items already present reach it only through Init or Start.
 */
using System.Collections.Specialized;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MeldaRo.Tools
{
    public static class CollectionChangedExtensionMethods
    {
        /// <summary>
        /// When start is false the handler is built but not attached, and nothing fires until Start
        /// is called on the result. Either add or remove may be null to skip that callback.
        /// </summary>
        public static CollectionSynchronizer<T> OnUpdateCollection<T>( this ICollectionChanged<T> collection, Action<T> add = null, Action<T> remove = null, bool start = true )
        {
            // Holds the items seen through this handler so that a Reset, whose event carries no
            // old items, can still pass each earlier item to remove. Because it is a list, an item
            // added twice is tracked twice and each Remove drops one entry.
            var tracked = new List<T>();
            NotifyCollectionChangedEventHandler eventHandler = ( sender, args ) =>
            {
                // A Move event matches no case, so neither callback runs and tracked keeps its
                // order.
                switch ( args.Action )
                {
                    case NotifyCollectionChangedAction.Add:
                        foreach ( T item in args.NewItems ) tracked.Add( item );
                        if ( add != null )
                        {
                            foreach ( T item in args.NewItems )
                            {
                                add.Invoke( item );
                            }
                        }
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        foreach ( T item in args.OldItems ) tracked.Remove( item );
                        if ( remove != null )
                        {
                            foreach ( T item in args.OldItems )
                            {
                                remove.Invoke( item );
                            }
                        }
                        break;
                    // Old items are handled before new ones, so replacing A by B runs remove(A)
                    // before add(B).
                    case NotifyCollectionChangedAction.Replace:
                        foreach ( T item in args.OldItems ) tracked.Remove( item );
                        foreach ( T item in args.NewItems ) tracked.Add( item );
                        if ( remove != null )
                        {
                            foreach ( T item in args.OldItems )
                            {
                                remove.Invoke( item );
                            }
                        }
                        if ( add != null )
                        {
                            foreach ( T item in args.NewItems )
                            {
                                add.Invoke( item );
                            }
                        }
                        break;
                    // Example: with A and B tracked and the collection now holding only C, remove
                    // runs for A and then B, add runs for C, and tracked ends as [C].
                    case NotifyCollectionChangedAction.Reset:
                        T[] cleared = tracked.ToArray();
                        tracked.Clear();
                        if ( remove != null )
                        {
                            foreach ( T item in cleared )
                            {
                                remove.Invoke( item );
                            }
                        }
                        foreach ( T item in collection )
                        {
                            tracked.Add( item );
                            if ( add != null )
                            {
                                add.Invoke( item );
                            }
                        }
                        break;
                }

            };
            if ( start )
            {
                collection.CollectionChanged += eventHandler;
            }
            return new CollectionSynchronizer<T>( collection, eventHandler );
        }

        /// <summary>
        /// Each Add, Remove, Move or Replace on from is repeated on to, while a Reset matches no
        /// case and leaves to unchanged. The handler is attached at once, and items already in from
        /// are copied only when Init is called on the result.
        /// </summary>
        public static CollectionSynchronizer<T> SynchronizeCollectionTo<T,TU>(this ICollectionChanged<T> from, ICollectionChanged<TU> to)
        {
            NotifyCollectionChangedEventHandler eventHandler = (sender, args) =>
            {
                switch (args.Action)
                {
                    case NotifyCollectionChangedAction.Add:

                            // The typed foreach casts each changed item from T to TU, so an item
                            // that is not a TU throws InvalidCastException inside the event. Items
                            // are appended with Add whatever their starting index, so to keeps the
                            // order of from only when from appends.
                            foreach (TU item in args.NewItems)
                            {
                                to.Add(item);
                            }

                        break;

                    case NotifyCollectionChangedAction.Remove:

                            foreach (TU item in args.OldItems)
                            {
                                to.Remove(item);
                            }
                        break;

                    case NotifyCollectionChangedAction.Move:
                        // The indices come from from, so they fit to only while both hold the same
                        // items in the same order.
                        to.Move(args.OldStartingIndex, args.NewStartingIndex);
                        break;

                    case NotifyCollectionChangedAction.Replace:

                            foreach (TU item in args.OldItems)
                            {
                                to.Remove(item);
                            }
                            foreach (TU item in args.NewItems)
                            {
                                to.Add(item);
                            }
                        break;
                }
            };
            from.CollectionChanged += eventHandler;
            return new CollectionSynchronizer<T>(from, eventHandler);
        }

        /// <summary>
        /// Pairs a collection with the handler built for it. Any tracked list lives inside the
        /// handler, not here.
        /// </summary>
        public sealed class CollectionSynchronizer<T>
        {
            private readonly ICollectionChanged<T> myCollection;
            private readonly NotifyCollectionChangedEventHandler myEventHandler;
            public CollectionSynchronizer( ICollectionChanged<T> collection,NotifyCollectionChangedEventHandler eventHandler)
            {
                myEventHandler = eventHandler;
                myCollection = collection;
            }

            /// <summary>
            /// Replays each current item as its own Remove event, so remove runs, or the mirrored
            /// collection drops the item, for every element. The handler stays attached until Stop
            /// is called.
            /// </summary>
            public void DeInit()
            {
                foreach ( T element in myCollection )
                {
                    myEventHandler( null, new NotifyCollectionChangedEventArgs( NotifyCollectionChangedAction.Remove, element ) );
                }
            }

            /// <summary>
            /// Replays each current item as an Add event and returns this, so it can be chained
            /// onto the creating call, as in items.OnUpdateCollection(add).Init().
            /// </summary>
            public CollectionSynchronizer<T> Init()
            {
                foreach ( T element in myCollection )
                {
                    myEventHandler( null, new NotifyCollectionChangedEventArgs( NotifyCollectionChangedAction.Add, element ) );
                }
                return this;
            }

            /// <summary>
            /// Attaches the handler first and then replays the existing items through Init.
            /// </summary>
            public void Start()
            {
                myCollection.CollectionChanged += myEventHandler;
                Init();
            }

            /// <summary>
            /// Only detaches the handler. No remove callbacks run, so call DeInit as well when
            /// items must be torn down.
            /// </summary>
            public void Stop()
            {
                myCollection.CollectionChanged -= myEventHandler;
            }
        }
    }
}
