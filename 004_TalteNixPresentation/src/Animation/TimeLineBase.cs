using TalteNix.Notification;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System;
using System.Linq.Expressions;

namespace TalteNix.Presentation.Animation
{
    public class TimeLineBase : NotifyPropertyChangedBase
    {
        private readonly ObservableCollection<KeyFrame> frames;
        private readonly ObservableCollection<ValueAnimation> animations;
        private readonly Animator animator;
        private readonly ChangeNotifier<KeyFrame> currentFrame;
        private readonly ChangeNotifier<bool> isSelected;

        private string displayName;

        public TimeLineBase(Animator animator)
        {
            this.animator = animator;
            frames = new ObservableCollection<KeyFrame>();
            animations = new ObservableCollection<ValueAnimation>();
            currentFrame = this.ChangeNotifierFactory.Create<KeyFrame>(() => CurrentFrame);
            isSelected = ChangeNotifierFactory.Create<bool>(() => IsSelected, true);
        }

        public Animator Animator => animator;

        /// <summary>
        /// Indicates if this is the master timeline
        /// </summary>
        public bool IsMaster => Animator.MasterTimeLine == this;

        /// <summary>
        /// Associated markers
        /// </summary>
        public ObservableCollection<KeyFrame> Frames => frames;

        /// <summary>
        /// CurrentMarker indicate the current marker, while adding to a timeline a new marker could be created
        /// or the existing marker edited
        /// </summary>
        public KeyFrame CurrentFrame
        {
            get => currentFrame.Value;
            set
            {
                currentFrame.Set(value);

                // Selecting a frame moves the animator's current time to it; the comparison avoids
                // a redundant set.
                if (value != null && Animator.CurrentTime != value.Time)
                    Animator.CurrentTime = value.Time;
            }
        }

        public bool HasCurrentFrame => CurrentFrame != null;

        /// <summary>
        /// Animations per Marker
        /// </summary>
        public ObservableCollection<ValueAnimation> Animations => animations;

        /// <summary>
        /// The display name is a plain field, so it raises change notification by hand.
        /// </summary>
        public string DisplayName { get => displayName; set { displayName = value; this.ChangeNotifierFactory.RaisePropertyChanged(() => DisplayName); } }
        public bool IsSelected { get => isSelected.Value; set { isSelected.Set(value); this.Animator.OnTimeLineSelectedChanged(); } }

        /// <summary>
        /// Select a marker, making it the active marker. This determines if value changes will be applied to the timeline
        /// or create a new marker.
        /// </summary>
        /// <param name="time"></param>
        public void SelectKeyFrame(double? time)
        {
            if (!time.HasValue)
            {
                CurrentFrame = null;
                return;
            }

            // Null when no frame sits at exactly that time, which clears the selection.
            CurrentFrame = frames.FirstOrDefault(m => m.Time == time);
        }

        public void DeleteKeyFrame(double time)
        {
            // The frame at time zero holds the start value and cannot be removed.
            if (time == 0)
            {
                MessageBox.Show("Cannot delete marker, keyframes required at start");
                return;
            }

            var marker = Frames.FirstOrDefault(m => m.Time == time);
            if (marker != null)
            {
                // The selection is cleared first so it never points at a removed frame.
                if (CurrentFrame == marker)
                    CurrentFrame = null;

                Frames.Remove(marker);
                RefreshAnimations();
            }
        }

        public void MoveKeyFrame(double time, double newTime)
        {
            // All frames at that time move together, so frames that share a time stay together.
            var markers = Frames.Where(m => m.Time == time).ToList();
            if (markers.Any())
            {
                foreach (var marker in markers)
                    marker.Time = newTime;

                RefreshAnimations();
            }
        }

        /// <summary>
        /// Length of timeline changed, make sure we don't have any out of range markers.
        /// </summary>
        public void OnLengthChanged()
        {
            // The first out-of-range frame is clamped to the end and the rest are dropped, so at
            // most one frame sits at the length.
            var outOfRange = Frames.Where(m => m.Time >= this.Animator.Length).ToList();
            if (outOfRange.Any())
                outOfRange[0].Time = this.Animator.Length;

            foreach (var marker in outOfRange.Skip(1))
                Frames.Remove(marker);

            if (outOfRange.Any())
                RefreshAnimations();
        }

        /// <summary>
        /// Update the currently visible animations for this timeline.
        /// </summary>
        public void RefreshAnimations()
        {
            // Animations are always rebuilt from scratch, so nothing else should keep items of
            // this collection.
            Animations.Clear();

            var orderedMarkers = Frames.OrderBy(marker => marker.Time).ToList();
            for (var i = 1; i < orderedMarkers.Count(); i++)
            {
                var marker = orderedMarkers[i];
                var previous = orderedMarkers[i - 1];

                // Neighbouring frames with equal values create no segment, so a constant stretch
                // is drawn as a gap.
                if (previous.Value != marker.Value)
                    Animations.Add(new ValueAnimation(previous, marker));
            }
        }
    }
}
