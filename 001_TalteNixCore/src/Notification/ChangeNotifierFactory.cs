using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace TalteNix.Notification
{
    /// <summary>
    /// Raises PropertyChanged for properties named by expressions, together with the properties
    /// registered as depending on them.
    /// </summary>
    public class ChangeNotifierFactory
    {
        private readonly Action<string> raise;
        private readonly Dictionary<string, List<string>> dependents = new Dictionary<string, List<string>>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeNotifierFactory"/> class.
        /// </summary>
        /// <param name="raise">Raises PropertyChanged for one property name.</param>
        internal ChangeNotifierFactory(Action<string> raise)
        {
            this.raise = raise;
        }

        /// <summary>
        /// Creates a notifier holding the value of the property that the expression names.
        /// </summary>
        public ChangeNotifier<T> Create<T>(Expression<Func<T>> property, T initialValue = default)
        {
            return new ChangeNotifier<T>(this, PropertyName(property), initialValue);
        }

        /// <summary>
        /// Raises PropertyChanged for the property that the expression names and its dependents.
        /// </summary>
        public void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            RaisePropertyChanged(PropertyName(property));
        }

        /// <summary>
        /// Raises PropertyChanged for the property and, after it, for its dependents.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            raise(propertyName);
            if (dependents.TryGetValue(propertyName, out var names))
            {
                foreach (var name in names)
                {
                    RaisePropertyChanged(name);
                }
            }
        }

        /// <summary>
        /// Makes every change of the trigger property also raise the dependent properties.
        /// </summary>
        public void AddNotificationsTriggeredByProperty<T>(Expression<Func<T>> trigger, params Expression<Func<object>>[] dependentProperties)
        {
            string triggerName = PropertyName(trigger);
            if (!dependents.TryGetValue(triggerName, out var names))
            {
                dependents[triggerName] = names = new List<string>();
            }
            foreach (var dependent in dependentProperties)
            {
                names.Add(PropertyName(dependent));
            }
        }

        private static string PropertyName(LambdaExpression property)
        {
            Expression body = property.Body is UnaryExpression conversion ? conversion.Operand : property.Body;
            if (body is MemberExpression member)
            {
                return member.Member.Name;
            }
            throw new ArgumentException("The expression must name a property, as () => Property.", nameof(property));
        }
    }

    /// <summary>
    /// Holds the value of one property and raises its change.
    /// </summary>
    public class ChangeNotifier<T>
    {
        private readonly ChangeNotifierFactory factory;

        internal ChangeNotifier(ChangeNotifierFactory factory, string propertyName, T value)
        {
            this.factory = factory;
            PropertyName = propertyName;
            Value = value;
        }

        /// <summary>
        /// Gets the name of the property this notifier holds.
        /// </summary>
        private string PropertyName { get; }

        /// <summary>
        /// Gets the value.
        /// </summary>
        public T Value { get; private set; }

        /// <summary>
        /// Stores the value and, when it differs from the one held, raises PropertyChanged.
        /// </summary>
        public void Set(T value)
        {
            if (EqualityComparer<T>.Default.Equals(Value, value))
            {
                return;
            }
            Value = value;
            factory.RaisePropertyChanged(PropertyName);
        }

        public static implicit operator T(ChangeNotifier<T> notifier) => notifier.Value;
    }
}
