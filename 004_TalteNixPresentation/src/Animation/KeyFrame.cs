using TalteNix.Notification;
using System.Linq;
using System.Collections.Generic;
using System;
using System.Linq.Expressions;
using System.Windows.Input;
using TalteNix.Wpf.Light.Mvvm;

namespace TalteNix.Presentation.Animation
{
    /// <summary>
    /// A marker along an animation timeline
    /// </summary>
    public class KeyFrame : NotifyPropertyChangedBase
    {
        /// <summary>
        /// Time in seconds along the timeline
        /// </summary>
        private readonly ChangeNotifier<double> time;
        /// <summary>
        /// Value at this point in time
        /// </summary>
        private readonly ChangeNotifier<string> value;
        /// <summary>
        /// Interpolation type from this marker to the next 
        /// </summary>
        private readonly ChangeNotifier<ValueInterpolationType> approachType;
        /// <summary>
        /// Maximum number of discrete steps that are allowed between this keyframe and the next
        /// </summary>
        private readonly ChangeNotifier<int> maxStepCount;
        /// <summary>
        /// When switched on, MaxStepCount is reset to the whole-second gap from the previous
        /// keyframe.
        /// </summary>
        private readonly ChangeNotifier<bool> useMaxStepCount;
        /// <summary>
        /// The timeline at is associated with
        /// </summary>
        private readonly TimeLineBase timeLine;
        private readonly List<ValueInterpolationType> allowedInterpolationTypes;

        /// <summary>
        /// Create a new animator keyframe from the provided time, value, and interpolation type
        /// </summary>
        /// <param name="time">Position along the timeline</param>
        /// <param name="value">Value at this marker</param>
        /// <param name="type">Interpoloation type</param>
        /// <param name="timeLine">Associated timeline</param>
        public KeyFrame(double time, string value, ValueInterpolationType type, TimeLineBase timeLine)
        {
            // Each ChangeNotifier raises PropertyChanged for the property named by its expression,
            // so the lambda must name the matching property.
            this.time = ChangeNotifierFactory.Create<double>(() => Time, time);
            this.value = ChangeNotifierFactory.Create<string>(() => Value, value);

            approachType = ChangeNotifierFactory.Create<ValueInterpolationType>(() => ApproachType, type);
            maxStepCount = ChangeNotifierFactory.Create<int>(() => MaxStepCount);
            useMaxStepCount = ChangeNotifierFactory.Create<bool>(() => UseMaxStepCount);

            this.timeLine = timeLine;

            // AssociatedValue reads through timeLine, so this check must follow the assignment
            // above; without an associated value the command and allowed list stay null.
            if (AssociatedValue != null)
            {
                // Keeps every enum member whose flag is set in the value's allowed mask; a member
                // whose value is zero always passes HasFlag.
                allowedInterpolationTypes = Enum.GetValues(typeof(ValueInterpolationType)).OfType<ValueInterpolationType>().Where(x => AssociatedValue.AllowedInterpolationTypes.HasFlag(x))
                    .ToList();
                ChangeInterpolationTypeCommand = TalteNix.Wpf.Light.Mvvm.Command.CreateSyncParam<ValueInterpolationType>(x => ApproachType = x);
            }
        }

        public ICommand ChangeInterpolationTypeCommand { get; private set; }

        public ValueInterpolationType ApproachType
        {
            get => approachType.Value;
            set
            {
                approachType.Set(value);
                // Segments are rebuilt so the drawn animations pick up the new approach type.
                TimeLine.RefreshAnimations();
            }
        }

        public List<ValueInterpolationType> AllowedInterpolationTypes => allowedInterpolationTypes;

        public bool UseMaxStepCount
        {
            get => useMaxStepCount.Value;
            set
            {
                useMaxStepCount.Set(value);
                if (value)
                {
                    var prev = PreviousSibling;
                    if (prev != null)
                        MaxStepCount = (int)(Time - prev.Time);
                }
            }
        }

        public int MaxStepCount { get => maxStepCount.Value; set => maxStepCount.Set(value); }
        public TimeLineBase TimeLine => timeLine;

        public KeyFrame PreviousSibling
        {
            get
            {
                // Siblings are found by sorting on every call, so order follows Time, not
                // insertion into Frames.
                var frames = TimeLine.Frames.OrderBy(x => x.Time).ToList();
                // If this frame is not in the timeline, IndexOf gives -1 and this yields null.
                var i = frames.IndexOf(this) - 1;
                if (i < 0)
                    return null;
                return frames[i];
            }
        }

        public KeyFrame NextSibling
        {
            get
            {
                var frames = TimeLine.Frames.OrderBy(x => x.Time).ToList();
                // If this frame is not in the timeline, IndexOf gives -1 and this yields the
                // earliest frame.
                var i = frames.IndexOf(this) + 1;
                if (i >= frames.Count)
                    return null;
                return frames[i];
            }
        }

        public string Value { get => this.value.Value; set => this.value.Set(value); }
        public double Time { get => time.Value; set => time.Set(value); }
        /// <summary>
        /// Exact comparison; only a frame at exactly zero counts as the start frame.
        /// </summary>
        public bool IsZero => Time == 0;

        /// <summary>
        /// Null when the owner is a plain TimeLineBase such as the master timeline.
        /// </summary>
        public IInterpolationValue AssociatedValue => (TimeLine as TimeLine)?.AssociatedValue;

        public override string ToString() => $"KeyFrame: Time: {Time} - Value: {Value} - Name: {TimeLine.DisplayName}";
    }
}
