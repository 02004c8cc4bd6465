// Stand-in for the CuttingEdge.Conditions package, which is not served: the Requires/Ensures
// checks that TalteNix.Core calls, checking for real. Requires fails with argument exceptions,
// Ensures with a PostconditionException.
using System;
using System.Collections;

namespace CuttingEdge.Conditions
{
    public static class Condition
    {
        public static ConditionValidator<T> Requires<T>(T value, string argumentName) => new ConditionValidator<T>(value, argumentName, false);

        public static ConditionValidator<T> Ensures<T>(T value, string argumentName) => new ConditionValidator<T>(value, argumentName, true);
    }

    public class PostconditionException : Exception
    {
        public PostconditionException(string message) : base(message) { }
    }

    public class ConditionValidator<T>
    {
        public readonly T Value;
        public readonly string ArgumentName;
        private readonly bool postcondition;

        internal ConditionValidator(T value, string argumentName, bool postcondition)
        {
            Value = value;
            ArgumentName = argumentName;
            this.postcondition = postcondition;
        }

        internal ConditionValidator<T> Check(bool holds, string rule, Func<string, string, Exception> argumentException)
        {
            if (holds)
            {
                return this;
            }
            string message = $"{ArgumentName} should {rule}.";
            throw postcondition ? new PostconditionException("Postcondition '" + message + "' failed.") : argumentException(ArgumentName, message);
        }
    }

    public static class ValidatorExtensions
    {
        static readonly Func<string, string, Exception> Null = (name, message) => new ArgumentNullException(name, message);
        static readonly Func<string, string, Exception> Range = (name, message) => new ArgumentOutOfRangeException(name, message);
        static readonly Func<string, string, Exception> Invalid = (name, message) => new ArgumentException(message, name);

        public static ConditionValidator<T> IsNotNull<T>(this ConditionValidator<T> validator) where T : class =>
            validator.Check(validator.Value != null, "not be null", Null);

        public static ConditionValidator<string> IsNotNullOrEmpty(this ConditionValidator<string> validator) =>
            validator.Check(validator.Value != null, "not be null", Null).Check(validator.Value.Length > 0, "not be empty", Invalid);

        public static ConditionValidator<int> IsGreaterOrEqual(this ConditionValidator<int> validator, int minValue) =>
            validator.Check(validator.Value >= minValue, $"be greater or equal to {minValue}", Range);

        public static ConditionValidator<T> IsLongerOrEqual<T>(this ConditionValidator<T> validator, int minLength) where T : IEnumerable
        {
            int length = 0;
            if (validator.Value != null)
            {
                foreach (object _ in validator.Value)
                {
                    length++;
                }
            }
            return validator.Check(length >= minLength, $"contain at least {minLength} elements", Invalid);
        }

        public static ConditionValidator<double> IsNotNaN(this ConditionValidator<double> validator) =>
            validator.Check(!double.IsNaN(validator.Value), "not be NaN", Range);

        public static ConditionValidator<double> IsNotInfinity(this ConditionValidator<double> validator) =>
            validator.Check(!double.IsInfinity(validator.Value), "not be infinity", Range);

        public static ConditionValidator<double> IsNotEqualTo(this ConditionValidator<double> validator, double value) =>
            validator.Check(!validator.Value.Equals(value), $"not be equal to {value}", Range);
    }
}
