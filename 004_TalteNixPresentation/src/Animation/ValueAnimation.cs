using TalteNix.Notification;
using System.Linq.Expressions;

namespace TalteNix.Presentation.Animation
{
    /// <summary>
    /// One drawn segment between two neighbouring keyframes whose values differ.
    /// </summary>
    public class ValueAnimation : NotifyPropertyChangedBase
    {
        private readonly KeyFrame startFrame;
        private readonly KeyFrame endFrame;
        private double duration;

        /// <summary>
        /// Create a new visual animation representation.
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        public ValueAnimation(KeyFrame start, KeyFrame end)
        {
            startFrame = start;
            endFrame = end;
            // Duration is fixed when the segment is created; moving a frame needs
            // RefreshAnimations to update it.
            Duration = end.Time - start.Time;
        }

        /// <summary>
        /// Starting marker
        /// </summary>
        public KeyFrame Start => startFrame;

        /// <summary>
        /// Ending marker
        /// </summary>
        public KeyFrame End => endFrame;

        /// <summary>
        /// Length in time
        /// </summary>
        public double Duration { get => duration; set { duration = value; this.ChangeNotifierFactory.RaisePropertyChanged(() => Duration); } }
        /// <summary>
        /// The segment belongs to the timeline of its start frame.
        /// </summary>
        public TimeLineBase TimeLine => Start.TimeLine;
    }
}
