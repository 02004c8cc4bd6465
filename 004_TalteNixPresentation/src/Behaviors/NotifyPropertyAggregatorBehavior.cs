/*
 * Computes an aggregate Value from a collection of INotifyPropertyChanged elements and keeps it
 * current, and the base class passes it on to a target property. Assigning Collection unhooks the
 * old collection, hooks the new one and computes Value again. For an INotifyCollectionChanged
 * collection, each element's PropertyChanged is also hooked, and any collection or element change
 * runs AggregatorDelegate over the whole collection again. In the other direction, each Value
 * change is handed to CollectionSetDelegate so it can write into the collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;

namespace TalteNix.Presentation.Behaviors
{
    /// <summary>
    /// Aggregates property change notifications from classes that implement <see cref="INotifyPropertyChanged"/> and <see cref="INotifyCollectionChanged"/>.
    /// </summary>
    /// <typeparam name="TElement">The type of the elements in the collection.</typeparam>
    /// <typeparam name="TValue">The type of the aggregated value.</typeparam>
    public abstract class NotifyPropertyAggregatorBehavior<TElement, TValue> : TargetPropertyBindingBehavior<TValue>
         where TElement : INotifyPropertyChanged
    {
        /// <summary>
        /// Used to define the value of the <see cref="Collection"/> property.
        /// </summary>
        public static DependencyProperty CollectionProperty = DependencyProperty.Register("Collection", typeof(ICollection<TElement>), typeof(NotifyPropertyAggregatorBehavior<TElement, TValue>), new PropertyMetadata(null, CollectionChangedCallback));

        /// <summary>
        /// Elements whose PropertyChanged is currently hooked, kept so the handlers can be removed
        /// even after the collection has dropped those elements.
        /// </summary>
        private readonly List<TElement> subscriptions = new List<TElement>();

        /// <summary>
        /// Gets or sets the collection.
        /// </summary>
        /// <value>The collection.</value>
        public ICollection<TElement> Collection
        {
            get
            {
                return (ICollection<TElement>)GetValue(CollectionProperty);
            }

            set
            {
                SetValue(CollectionProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the aggregator delegate.
        /// </summary>
        /// <value>The aggregator delegate.</value>
        public Func<ICollection<TElement>, TValue> AggregatorDelegate { get; set; }

        /// <summary>
        /// Gets or sets the collection set delegate.
        /// </summary>
        /// <value>The collection set delegate.</value>
        public Action<TValue, ICollection<TElement>> CollectionSetDelegate { get; set; }

        /// <summary>
        /// The collection whose events are hooked, kept so the old one can be unhooked when
        /// Collection is replaced.
        /// </summary>
        private ICollection<TElement> collection;

        /// <inheritdoc />
        protected override void OnDetaching()
        {
            // Unhooks before detaching so the collection and its elements stop calling into this
            // behavior.
            UnsubscribeFromCollection();
            base.OnDetaching();
        }

        ///<inheritDoc/>
        protected override void OnValueUpdating(TValue newValue)
        {
            // This runs for every Value change, including the ones UpdateValueProperty makes, so
            // CollectionSetDelegate is also handed the value just aggregated from the same
            // collection.
            if (CollectionSetDelegate != null && Collection != null)
            {
                CollectionSetDelegate.Invoke(newValue, Collection);
            }
        }

        /// <inheritdoc />
        protected override void UpdateValue()
        {
            UpdateValueProperty();
        }

        private static void CollectionChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var behavior = d as NotifyPropertyAggregatorBehavior<TElement, TValue>;
            behavior?.OnCollectionChanged(e);
        }

        private void UpdateValueProperty()
        {
            // Without a delegate or a collection, Value falls back to default(TValue), e.g. 0 for
            // int or null for a reference type.
            TValue newValue = default(TValue);
            if (AggregatorDelegate != null && Collection != null)
            {
                newValue = AggregatorDelegate.Invoke(Collection);
            }

            this.Value = newValue;
        }

        private void OnCollectionChanged(DependencyPropertyChangedEventArgs e)
        {
            // Assigning the same instance again does nothing; a different one is unhooked,
            // replaced and computed again, and null leaves Value at default(TValue).
            if (this.collection != e.NewValue)
            {
                if (collection != null)
                {
                    UnsubscribeFromCollection();
                }

                collection = e.NewValue as ICollection<TElement>;
                if (collection != null)
                {
                    SubscribeToCollection();
                }

                UpdateValueProperty();
            }
        }

        private void SubscribeToCollection()
        {
            if (Collection != null)
            {
                var notifyCollection = Collection as INotifyCollectionChanged;
                if (notifyCollection != null)
                {
                    notifyCollection.CollectionChanged += Collection_CollectionChanged;
                    SubscribeToElements();
                }
                else
                {
                    // A collection of neither kind gets no handlers, so Value is computed once
                    // when it is assigned and not again.
                    var bindingList = Collection as BindingList<TElement>;
                    // BindingList raises ListChanged for element property changes as well as for
                    // additions and removals, so it needs no handlers on each element.
                    if (bindingList != null)
                    {
                        bindingList.ListChanged += BindingListListChanged;
                        UpdateValueProperty();
                    }
                }
            }
        }

        private void BindingListListChanged(object sender, ListChangedEventArgs e)
        {
            UpdateValueProperty();
        }

        private void SubscribeToElements()
        {
            // The loop goes over the private collection field, which OnCollectionChanged sets
            // before calling in, and records each element so it can be unhooked later.
            foreach (TElement element in collection)
            {
                element.PropertyChanged += NotifyPropertyAggregator_PropertyChanged;
                subscriptions.Add(element);
            }

            // Value is computed again after hooking, so it reflects the elements present now.
            UpdateValueProperty();
        }

        private void UnsubscribeFromCollection()
        {
            if (collection != null)
            {
                var notifyCollection = collection as INotifyCollectionChanged;
                if (notifyCollection != null)
                {
                    notifyCollection.CollectionChanged -= Collection_CollectionChanged;
                    UnsubscribeFromElements();
                }
                else
                {
                    var bindingList = collection as BindingList<TElement>;
                    if (bindingList != null)
                    {
                        bindingList.ListChanged -= BindingListListChanged;
                    }
                }
            }
        }

        private void UnsubscribeFromElements()
        {
            // The loop walks backwards so RemoveAt does not shift the entries still to visit.
            for (int subscriptionIndex = subscriptions.Count - 1; subscriptionIndex >= 0; subscriptionIndex--)
            {
                subscriptions[subscriptionIndex].PropertyChanged -= NotifyPropertyAggregator_PropertyChanged;
                subscriptions.RemoveAt(subscriptionIndex);
            }
        }

        private void Collection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any change, even a single add, hooks every element again from scratch; this also
            // drops the handlers on removed elements and computes Value again.
            UnsubscribeFromElements();
            SubscribeToElements();
        }

        /// <summary>
        /// A property change on any element triggers a full recompute, whatever property name it
        /// reports.
        /// </summary>
        private void NotifyPropertyAggregator_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateValueProperty();
        }
    }
}
