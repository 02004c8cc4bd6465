using System;
using System.Linq;
using System.Windows;

namespace TalteNix.Presentation.Animation
{
    /// <summary>
    /// A TimeLineBase that actually has a value associated with it
    /// </summary>
    public class TimeLine : TimeLineBase
    {
        private readonly TalteNix.Notification.ChangeNotifier<IInterpolationValue> associatedValue;
        private readonly TalteNix.Notification.ChangeNotifier<bool> validSource;
        private readonly TalteNix.Notification.ChangeNotifier<string> initialValue;
        private readonly TalteNix.Notification.ChangeNotifier<int> groupIndex;

        public TimeLine(IInterpolationValue associatedValue, string displayName, string initialValue, Animator animator) : base(animator)
        {
            this.associatedValue = this.ChangeNotifierFactory.Create<IInterpolationValue>(() => this.AssociatedValue, associatedValue);
            // Set from the property, which is already assigned on the line above.
            validSource = this.ChangeNotifierFactory.Create<bool>(() => ValidSource, AssociatedValue != null);
            this.initialValue = ChangeNotifierFactory.Create<string>(() => InitialValue, initialValue);
            groupIndex = this.ChangeNotifierFactory.Create<int>(() => GroupIndex);

            // A valued timeline always starts with a keyframe at time zero holding the initial
            // value.
            if (associatedValue != null)
                this.Frames.Add(new KeyFrame(0, InitialValue, associatedValue.DefaultInterpolationType, this));

            DisplayName = displayName;
        }

        public bool ValidSource { get => validSource; set => validSource.Set(value); }

        /// <summary>
        /// Currently associated value
        /// </summary>
        public IInterpolationValue AssociatedValue { get => associatedValue.Value; set => associatedValue.Set(value); }

        public string InitialValue { get => initialValue.Value; set => initialValue.Set(value); }

        public int GroupIndex { get => groupIndex.Value; set => groupIndex.Set(value); }

        /// <summary>
        /// Pull the value from the attached source and put it at the current time indicator.
        /// </summary>
        /// <param name="time"></param>
        public void PullValue(double time)
        {
            if (AssociatedValue == null)
                return;

            // An existing keyframe at this time keeps its interpolation type because overrideType
            // is false.
            AddOrUpdateKeyFrame(time, AssociatedValue.GetCurrentValue(), false, AssociatedValue.DefaultInterpolationType);

            RefreshAnimations();
        }

        /// <summary>
        /// Set the animated value to the interpolated (or static) value at the current position.
        /// </summary>
        public void PushValue(double time)
        {
            // Times past the animator length leave the value unchanged.
            if (AssociatedValue == null || !Frames.Any() || time > this.Animator.Length)
                return;

            var orderedFrames = Frames.OrderBy(x => x.Time);
            // The start is the last frame strictly before the time, or the first frame when none
            // is earlier, such as at zero.
            var startFrame = orderedFrames.LastOrDefault(x => x.Time < time) ?? orderedFrames.First();
            // The end must be strictly later than the start, so a lone frame gives no end and
            // nothing is pushed.
            var endFrame = orderedFrames.FirstOrDefault(x => x.Time >= time && x.Time > startFrame.Time);

            if (startFrame == null || endFrame == null)
                return;

            if (Animator.UseIntegerValues)
            {
                bool atStart = time == startFrame.Time;
                bool atEnd = time == endFrame.Time;
                var length = endFrame.Time - startFrame.Time;

                // Stepping applies only strictly between frames, and only when the step count
                // differs from the whole-second gap.
                if (!atStart && !atEnd && endFrame.UseMaxStepCount && endFrame.MaxStepCount != length)
                {
                    // This is the time per step, e.g. a 10-second gap with 5 steps gives 2.
                    var count = length / endFrame.MaxStepCount;

                    // Outside preview, a time on a step boundary leaves the value unchanged.
                    if (!Animator.PreviewMode && Math.Abs((time - startFrame.Time) % count) < 1e-05)
                        return;
                    else if (Animator.PreviewMode)
                    {
                        var newValue = startFrame.Time;
                        // Rounds the time down to the last step boundary, e.g. start 0, step 2 and
                        // time 5.3 give 4.
                        while(newValue <= time - count)
                        {
                            newValue += count;
                        }

                        time = newValue;
                    }
                }
            }

            if (startFrame == endFrame)
                return;

            var delta = time - startFrame.Time;

            // Skips the write when the value already equals a constant segment's value.
            if (AssociatedValue.GetCurrentValue() != startFrame.Value || startFrame.Value != endFrame.Value)
                AssociatedValue.SetValue(AssociatedValue.InterpolateValue(startFrame.Value, endFrame.Value, time - endFrame.Time == 0 ? 1 : delta / (endFrame.Time - startFrame.Time), endFrame.ApproachType));
        }

        /// <summary>
        /// Add a new marker to the timeline. If a marker already exists at that time, update it.
        /// </summary>
        /// <param name="time"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public KeyFrame AddOrUpdateKeyFrame(double time, string value, bool overrideType, ValueInterpolationType type)
        {
            // Every new keyframe time also gets a master keyframe, so the master timeline lists
            // all keyframe times.
            if (this.Animator.MasterTimeLine.Frames.All(m => m.Time != time))
                this.Animator.AddMasterKeyFrame(time, false);

            // Exact time match; a time off by a tiny amount adds a new keyframe instead of
            // updating one.
            var marker = Frames.FirstOrDefault(m => m.Time == time);

            if (marker != null)
            {
                marker.Value = value;
                if (overrideType)
                    marker.ApproachType = type;
            }
            else
                marker = AddKeyFrame(time, value, type);

            RefreshAnimations();
            return marker;
        }
        /// <summary>
        /// Get the value at the requested time
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public string GetValueAtTime(double time)
        {
            if (AssociatedValue == null || time > this.Animator.Length)
                return string.Empty;

            var orderedFrames = Frames.OrderBy(x => x.Time);
            // Because frames are ordered, this takes the nearest frame at or before the time.
            var startFrame = orderedFrames.LastOrDefault(x => x.Time <= time);
            // Because frames are ordered, this takes the nearest frame at or after the time.
            var endFrame = orderedFrames.FirstOrDefault(x => x.Time >= time);

            // Past the last frame, or exactly on a frame, the start frame's value is returned.
            if (startFrame != null && (endFrame == null || endFrame == startFrame))
                return startFrame.Value;
            else if (startFrame != null && startFrame != endFrame)
            {
                var delta = (time - startFrame.Time) / (endFrame.Time - startFrame.Time);
                return AssociatedValue.InterpolateValue(startFrame.Value, endFrame.Value, time == endFrame.Time ? 1 : delta, endFrame.ApproachType);
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Add a new keyframe
        /// </summary>
        /// <param name="time"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public KeyFrame AddKeyFrame(double time, string value, ValueInterpolationType type)
        {
            // Duplicate times are only refused when the timeline has an associated value.
            if (this.AssociatedValue != null && Frames.Any(marker => marker.Time == time))
            {
                MessageBox.Show("Cannot add marker, overlaps existing marker!");
                return null;
            }

            // Every flag in the type must be in the allowed mask.
            if(AssociatedValue != null && (AssociatedValue.AllowedInterpolationTypes & type) != type)
            {
                MessageBox.Show("Cannot add marker, invalid interpolation type for this value!");
                return null;
            }

            var newMarker = new KeyFrame(time, value, type, this);
            Frames.Add(newMarker);

            // Frames is already updated, so the new frame can find its predecessor; the step count
            // starts as the whole-second gap.
            if(!newMarker.IsZero)
            {
                var prevFrame = newMarker.PreviousSibling;
                newMarker.MaxStepCount = (int)(newMarker.Time - prevFrame.Time);
            }

            CurrentFrame = newMarker;

            return newMarker;
        }
    }
}
