// Stand-in for System.Windows.Interactivity's Interaction.Behaviors attached collection (Expression
// Blend SDK, not served): adding a behaviour to an element's collection attaches it to that element,
// removing it detaches it.
using System.Collections.ObjectModel;

namespace System.Windows.Interactivity
{
    public static class Interaction
    {
        private static readonly DependencyProperty ShadowBehaviorsProperty =
            DependencyProperty.RegisterAttached("ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction), new PropertyMetadata(null));

        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            var behaviors = (BehaviorCollection)obj.GetValue(ShadowBehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection(obj);
                obj.SetValue(ShadowBehaviorsProperty, behaviors);
            }

            return behaviors;
        }
    }

    public sealed class BehaviorCollection : Collection<Behavior>
    {
        private readonly DependencyObject owner;

        internal BehaviorCollection(DependencyObject owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, Behavior item)
        {
            item.Attach(owner);
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, Behavior item)
        {
            this[index].Detach();
            item.Attach(owner);
            base.SetItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Detach();
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (var behavior in this)
            {
                behavior.Detach();
            }

            base.ClearItems();
        }
    }
}
