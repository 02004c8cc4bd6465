using TalteNix.Notification;

namespace TalteNix.Presentation.Animation
{
    /// <summary>
    /// How an animator's timeline is viewed. ZoomFactor scales the 50 pixels per second of the
    /// timeline; it starts at 1 and must stay non-zero, since thumb drags are divided by it.
    /// </summary>
    public class AnimatorViewParameters : NotifyPropertyChangedBase
    {
        private readonly ChangeNotifier<double> zoomFactor;

        public AnimatorViewParameters(Animator animator)
        {
            Animator = animator;
            zoomFactor = ChangeNotifierFactory.Create(() => ZoomFactor, 1.0);
        }

        /// <summary>
        /// The animator whose timeline these parameters describe.
        /// </summary>
        public Animator Animator { get; }

        public double ZoomFactor
        {
            get => zoomFactor.Value;
            set => zoomFactor.Set(value);
        }
    }
}
