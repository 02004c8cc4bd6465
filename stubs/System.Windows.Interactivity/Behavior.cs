// Stand-in for System.Windows.Interactivity's Behavior/Behavior<T> (Expression Blend SDK, not served):
// only the members that 004's behaviours call. A behaviour is a Freezable so it can hold dependency
// properties; Attach stores the element and calls OnAttached, Detach calls OnDetaching and clears it.
using System;
using System.Windows.Media.Animation;

namespace System.Windows.Interactivity
{
    public abstract class Behavior : Animatable
    {
        private readonly Type associatedType;
        private DependencyObject associatedObject;

        internal Behavior(Type associatedType)
        {
            this.associatedType = associatedType;
        }

        protected DependencyObject AssociatedObject
        {
            get
            {
                ReadPreamble();
                return associatedObject;
            }
        }

        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject == associatedObject)
            {
                return;
            }

            if (associatedObject != null)
            {
                throw new InvalidOperationException("The behavior is already attached to another element.");
            }

            if (dependencyObject != null && !associatedType.IsInstanceOfType(dependencyObject))
            {
                throw new InvalidOperationException($"{GetType().Name} attaches only to {associatedType.Name}.");
            }

            WritePreamble();
            associatedObject = dependencyObject;
            WritePostscript();
            OnAttached();
        }

        public void Detach()
        {
            if (associatedObject == null)
            {
                return;
            }

            OnDetaching();
            WritePreamble();
            associatedObject = null;
            WritePostscript();
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }

    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected Behavior() : base(typeof(T))
        {
        }

        protected new T AssociatedObject => (T)base.AssociatedObject;
    }
}
