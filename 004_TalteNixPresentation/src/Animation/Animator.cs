/*
 * Coordinates a keyframe animation editor: a master timeline of time marks plus an ordered
 * collection of per-value timelines, all driven by one shared current time and a length. Changes
 * to CurrentTime reselect the keyframe at that time on the master and on every timeline, and
 * keyframe edits such as add, move, delete or duration change go first to the selected timelines
 * and then adjust the master marks to match. Commands bound by the view call these methods, and
 * selection changes refresh each command's CanExecute and the tri-state SelectAll. Length grows on
 * its own whenever a keyframe is placed or moved past it, and it is floored to whole ticks in
 * integer mode.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using TalteNix.Core.Extensions;
using TalteNix.Notification;
using TalteNix.Wpf.Light.Mvvm;

namespace TalteNix.Presentation.Animation
{
    public class Animator : NotifyPropertyChangedBase
    {
        private readonly AnimatorViewParameters parameters;

        private readonly ChangeNotifier<double> length;
        private readonly ChangeNotifier<double> currentTime;
        private readonly ChangeNotifier<TimeLine> currentTimeLine;
        private readonly ChangeNotifier<bool?> selectAll;
        private readonly ChangeNotifier<bool> previewMode;
        private readonly ChangeNotifier<bool> snapToKeyFrames;

        public event Action<bool> RequestScrollToCurrentTime;
        
        public Guid Id { get; }

        public bool UseIntegerValues { get; }
        public bool IsPlaying { get; set; }
        public TimeLineBase MasterTimeLine { get; }

        public ObservableCollection<TimeLine> TimeLines { get; }

        public TimeLine CurrentTimeLine
        {
            get => currentTimeLine.Value;
            set
            {
                currentTimeLine.Set(value);
                PullCommand.RaiseCanExecuteChanged();
            }
        }
        
        public bool CanSelectAll => TimeLines.Any();
        /// <summary>
        /// Null is the indeterminate state: setting it stores the value but leaves every timeline's
        /// selection as it is, while true or false is copied to all timelines.
        /// </summary>
        public bool? SelectAll
        {
            get => selectAll.Value;
            set
            {
                selectAll.Set(value);
                if (value.HasValue)
                {
                    foreach (var timeLine in TimeLines)
                    {
                        timeLine.IsSelected = value.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Besides storing the value, reselects keyframes at the new time on the master and on
        /// every timeline; the registered dependencies then refresh HasCurrentKeyFrame and
        /// CanMoveCurrentKeyFrame. During playback it asks the view to scroll without centering.
        /// </summary>
        public double CurrentTime
        {
            get => currentTime.Value;
            set
            {
                currentTime.Set(value);
                UpdateSelectedKeyFrame();
                ChangeNotifierFactory.RaisePropertyChanged(() => CurrentTime);

                if (IsPlaying)
                {
                    OnRequestScrollToCurrentTime(false);
                }
            }
        }

        public bool HasCurrentKeyFrame => MasterTimeLine.CurrentFrame != null;
        /// <summary>
        /// True only when the master has a current frame that does not report IsZero, and at least
        /// one selected timeline also has a frame at that time.
        /// </summary>
        public bool CanMoveCurrentKeyFrame
        {
            get
            {
                if (HasCurrentKeyFrame && !MasterTimeLine.CurrentFrame.IsZero)
                {
                    return TimeLines.Any(x => x.IsSelected && x.HasCurrentFrame);
                }

                return false;
            }
        }

        /// <summary>
        /// Reordering needs exactly one selected timeline; the index test keeps CurrentTimeLine off
        /// the first slot for up and off the last slot for down.
        /// </summary>
        public bool CanMoveTimeLineUp =>
            TimeLines.Count(x => x.IsSelected) == 1 && TimeLines.IndexOf(CurrentTimeLine) > 0;
        public bool CanMoveTimeLineDown =>
            TimeLines.Count(x => x.IsSelected) == 1 && TimeLines.IndexOf(CurrentTimeLine) < (TimeLines.Count - 1);

        public double Length
        {
            get => length;
            private set => length.Set(value);
        }

        public AnimatorViewParameters Parameters => parameters;

        /// <summary>
        /// Pushes only on a change from off to on, so setting true again while already on does
        /// nothing.
        /// </summary>
        public bool PreviewMode
        {
            get => previewMode.Value;
            set
            {
                var turnedOn = previewMode.Value != value && value;
                previewMode.Set(value);
                if (turnedOn)
                {
                    Push();
                }
            }
        }

        public bool SnapToKeyFrames
        {
            get => snapToKeyFrames.Value;
            set => snapToKeyFrames.Set(value);
        }

        public ICommand AddKeyFrameCommand { get; private set; }
        public ICommand ChangeDurationCommand { get; private set; }
        public ICommand MoveKeyFrameCommand { get; private set; }
        public ICommand DeleteKeyFrameCommand { get; private set; }
        public ICommand SelectKeyFrameCommand { get; private set; }

        public INotifyCommand PullCommand { get; }
        public INotifyCommand PushCommand { get; }
        public INotifyCommand MoveUpCommand { get; }
        public INotifyCommand MoveDownCommand { get; }
        public INotifyCommand AddTimeLineCommand { get; set; }
        public INotifyCommand DeleteTimeLineCommand { get; }

        /// <summary>
        /// In integer mode the add, duration and move commands take int parameters, which widen to
        /// double for the shared methods, and SnapToKeyFrames starts off; otherwise it starts on.
        /// The change notifiers must exist before AddMasterKeyFrame(0) and CurrentTime = 0 run,
        /// because both read Length and CurrentTime through them.
        /// </summary>
        public Animator(bool useIntegerticks)
        {
            Id = Guid.NewGuid();
            UseIntegerValues = useIntegerticks;

            parameters = new AnimatorViewParameters(this);
            TimeLines = new ObservableCollection<TimeLine>();
            MasterTimeLine = new TimeLineBase(this);

            if (useIntegerticks)
            {
                AddKeyFrameCommand = Command.CreateSyncParam<int>(x => AddMasterKeyFrame(x, true))
                    .UsingCommandManager();
                ChangeDurationCommand = Command.CreateSyncParam<int>(x => ChangeCurrentKeyFrameDuration(x))
                    .UsingCommandManager();
                MoveKeyFrameCommand = Command.CreateSyncParam<int>(x => MoveKeyFrame(x))
                    .UsingCommandManager();
            }
            else
            {
                AddKeyFrameCommand = Command.CreateSyncParam<double>(x => AddMasterKeyFrame(x, true))
                    .UsingCommandManager();
                ChangeDurationCommand = Command.CreateSyncParam<double>(ChangeCurrentKeyFrameDuration)
                    .UsingCommandManager();
                MoveKeyFrameCommand = Command.CreateSyncParam<double>(MoveKeyFrame)
                    .UsingCommandManager();
            }

            DeleteKeyFrameCommand = Command.CreateSync(DeleteKeyFrames);

            PullCommand = Command.CreateSync(Pull, () => TimeLines.Any(x => x.IsSelected));
            PushCommand = Command.CreateSync(Push, () => TimeLines.Any(x => x.IsSelected));
            MoveUpCommand = Command.CreateSync(MoveUp, () => CanMoveTimeLineUp);
            MoveDownCommand = Command.CreateSync(MoveDown, () => CanMoveTimeLineDown);
            SelectKeyFrameCommand = Command.CreateSyncParam<KeyFrame>(SelectMasterKeyFrame);
            DeleteTimeLineCommand = Command.CreateSync(DeleteTimeLines, () => TimeLines.Any(x => x.IsSelected));

            length = ChangeNotifierFactory.Create(() => Length, 60d);
            currentTime = ChangeNotifierFactory.Create(() => CurrentTime, 0d);
            currentTimeLine = ChangeNotifierFactory.Create(() => CurrentTimeLine, null);
            selectAll = ChangeNotifierFactory.Create(() => SelectAll, false);
            previewMode = ChangeNotifierFactory.Create(() => PreviewMode);
            snapToKeyFrames = ChangeNotifierFactory.Create(() => SnapToKeyFrames, !useIntegerticks);

            // Any CurrentTime change also raises notifications for both keyframe-dependent
            // properties.
            ChangeNotifierFactory.AddNotificationsTriggeredByProperty(() => CurrentTime,
                () => CanMoveCurrentKeyFrame,
                () => HasCurrentKeyFrame);

            ChangeNotifierFactory.AddNotificationsTriggeredByProperty(() => HasCurrentKeyFrame,
                () => CanMoveCurrentKeyFrame);

            AddMasterKeyFrame(0);
            CurrentTime = 0;
            MasterTimeLine.IsSelected = true;
        }

        /// <summary>
        /// Empties every timeline and the master marks and resets time to 0, then recomputes the
        /// select-all state and the command enablement for the now empty collection.
        /// </summary>
        public void ClearTimeLine()
        {
            TimeLines.Clear();
            MasterTimeLine.Frames.Clear();
            CurrentTime = 0;
            OnTimeLineSelectedChanged();
            ChangeNotifierFactory.RaisePropertyChanged(() => CanSelectAll);
        }

        /// <summary>
        /// In integer mode the value is floored, so 12.7 becomes 12. Every timeline is told of the
        /// new length, and a current time past the end is pulled back to it.
        /// </summary>
        public void SetLength(double length)
        {
            if (UseIntegerValues)
            {
                length = Math.Floor(length);
            }
            Length = length;

            MasterTimeLine.OnLengthChanged();
            foreach (var timeLine in TimeLines)
            {
                timeLine.OnLengthChanged();
            }

            if (CurrentTime > length)
            {
                CurrentTime = length;
            }
        }

        /// <summary>
        /// A mark that already exists at this time is not duplicated and stays unselected here, but
        /// the length check and auto-pull still run. With autoPull, values are pulled at the
        /// current time and the view is asked to center on it.
        /// </summary>
        public void AddMasterKeyFrame(double time, bool autoPull = false)
        {
            if (MasterTimeLine.Frames.All(m => m.Time != time))
            {
                var keyFrame = new KeyFrame(time, null, ValueInterpolationType.Step, MasterTimeLine);
                MasterTimeLine.Frames.Add(keyFrame);
                MasterTimeLine.CurrentFrame = keyFrame;
            }

            if (time > Length)
            {
                SetLength(time);
            }

            if (autoPull)
            {
                Pull();
                OnRequestScrollToCurrentTime(true);
            }
        }

        /// <summary>
        /// Removes the frame at the current time from selected timelines only; the master mark goes
        /// too only once no timeline still has a frame at that time, so marks used by unselected
        /// timelines survive.
        /// </summary>
        public void DeleteKeyFrames()
        {
            foreach (var timeLine in TimeLines.Where(x => x.IsSelected))
            {
                timeLine.DeleteKeyFrame(CurrentTime);
            }

            if (TimeLines.All(x => !x.HasCurrentFrame))
            {
                MasterTimeLine.DeleteKeyFrame(CurrentTime);
            }

            ChangeNotifierFactory.RaisePropertyChanged(() => HasCurrentKeyFrame);
        }

        /// <summary>
        /// Sets the gap before the current master mark to newLength by shifting that mark and every
        /// later one. Example: marks 0, 2, 5, 8 with the current mark at 5; the gap is 5 - 2 = 3,
        /// so newLength 4 gives a shift of 1 and the marks become 0, 2, 6, 9. For the first mark
        /// the gap is measured from time 0 using CurrentTime.
        /// </summary>
        public void ChangeCurrentKeyFrameDuration(double newLength)
        {
            var startPos = CurrentTime;
            var masterKeyFrame = MasterTimeLine.CurrentFrame;

            var orderedKeyFrames = MasterTimeLine.Frames.OrderBy(x => x.Time).ToList();
            var currentKeyFrameIndex = orderedKeyFrames.IndexOf(masterKeyFrame);

            double positionShift = 0;
            double currentSequenceLength = 0;
            if (currentKeyFrameIndex > 0)
            {
                currentSequenceLength = masterKeyFrame.Time - orderedKeyFrames[currentKeyFrameIndex - 1].Time;
            }
            else
            {
                currentSequenceLength = startPos; 
            }

            positionShift = newLength - currentSequenceLength;
            if (positionShift != 0)
            {

                // Walks backwards from the last mark, so for a positive shift a mark never lands
                // on the time of a later mark that has not moved yet. The ordered list is a
                // snapshot, so marks added by MoveKeyFrame are not revisited.
                for (int i = orderedKeyFrames.Count - 1; i >= currentKeyFrameIndex; i--)
                {
                    MoveKeyFrame(orderedKeyFrames[i], orderedKeyFrames[i].Time + positionShift);
                }
            }

            CurrentTime = MasterTimeLine.CurrentFrame.Time;
        }

        /// <summary>
        /// Scales every master mark by newDuration / Length. Example: length 60 and new duration 90
        /// give factor 1.5, so a mark at 40 moves to 60. Length is only extended here and never
        /// shrunk.
        /// </summary>
        public void ChangeMasterTimeLineDuration(double newDuration)
        {
            var factor = newDuration / Length;
            if (factor > 1)
            {
                SetLength(newDuration);
            }

            // ToList takes a snapshot because moving a mark can add new master marks while the
            // loop runs.
            foreach (var keyFrame in MasterTimeLine.Frames.ToList())
            {
                MoveKeyFrame(keyFrame, keyFrame.Time * factor);
            }
        }

        /// <summary>
        /// Moves the current master mark and then places the playhead on it, which reselects frames
        /// at the new time.
        /// </summary>
        public void MoveKeyFrame(double newTime)
        {
            MoveKeyFrame(MasterTimeLine.CurrentFrame, newTime);
            CurrentTime = newTime;
        }

        /// <summary>
        /// Selected timelines move their frame at the mark's time first. If no frame in any
        /// timeline is left at the old time, the mark itself is retimed; otherwise it stays for the
        /// unselected timelines and a new mark is added at newTime.
        /// </summary>
        public void MoveKeyFrame(KeyFrame masterKeyFrame, double newTime)
        {
            if (newTime > Length)
            {
                SetLength(newTime);
            }

            foreach (var timeLine in TimeLines.Where(x => x.IsSelected))
            {
                timeLine.MoveKeyFrame(masterKeyFrame.Time, newTime);
            }

            var isAnyTimeLineMatching = TimeLines.SelectMany(x => x.Frames).All(x => x.Time != masterKeyFrame.Time);
            if (isAnyTimeLineMatching)
            {
                masterKeyFrame.Time = newTime;
            }
            else
            {
                AddMasterKeyFrame(newTime);
            }
        }

        /// <summary>
        /// Rejects a second timeline for the same value object by reference equality, showing a
        /// message box and returning null. A new timeline selects its frame at the current time and
        /// refreshes the select-all state and command enablement.
        /// </summary>
        public TimeLine AddTimeLine(IInterpolationValue value, string initialValue)
        {
            if (TimeLines.Any(x => ReferenceEquals(x.AssociatedValue, value)))
            {
                System.Windows.MessageBox.Show("Error when adding a duplicated timeline?");
                return null;
            }
            var timeLine = new TimeLine(value, value.DisplayName, initialValue, this);
            TimeLines.Add(timeLine);
            timeLine.SelectKeyFrame(CurrentTime);

            ChangeNotifierFactory.RaisePropertyChanged(() => CanSelectAll);
            OnTimeLineSelectedChanged();
            return timeLine;
        }
        
        /// <summary>
        /// Adds a timeline with no associated value, de-duplicated by display name; returns false
        /// when that name already exists.
        /// </summary>
        public bool AddInvalidTimeLine(string valueName, string startingValue)
        {
            if (TimeLines.All(t => t.DisplayName != valueName))
            {
                var timeLine = new TimeLine(null, valueName, startingValue, this);
                TimeLines.Add(timeLine);
                ChangeNotifierFactory.RaisePropertyChanged(() => CanSelectAll);
                OnTimeLineSelectedChanged();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Targets the first timeline with this display name and returns false if none matches. The
        /// step-count settings are applied to the frame returned by AddOrUpdateKeyFrame.
        /// </summary>
        public bool AddKeyFrameToTimeLine(string valueName, string value, double time, ValueInterpolationType type, bool useMaxStepCount=false, int maxStepCount=0)
        {
            var timeLine = TimeLines.FirstOrDefault(t => t.DisplayName == valueName);
            if (timeLine != null)
            {
                var keyFrame = timeLine.AddOrUpdateKeyFrame(time, value, true, type);
                keyFrame.MaxStepCount = maxStepCount;
                keyFrame.UseMaxStepCount = useMaxStepCount;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Writes the tri-state through the notifier directly rather than through SelectAll, so
        /// individual selections are not overwritten. An empty collection yields false, and a mixed
        /// selection yields null.
        /// </summary>
        public void OnTimeLineSelectedChanged()
        {
            if (TimeLines.Any() && TimeLines.All(x => x.IsSelected))
            {
                selectAll.Set(true);
            }
            else if (TimeLines.All(x => !x.IsSelected))
            {
                selectAll.Set(false);
            }
            else
            {
                selectAll.Set(null);
            }

            PullCommand.RaiseCanExecuteChanged();
            PushCommand.RaiseCanExecuteChanged();
            MoveUpCommand.RaiseCanExecuteChanged();
            MoveDownCommand.RaiseCanExecuteChanged();
            DeleteTimeLineCommand.RaiseCanExecuteChanged();
            ChangeNotifierFactory.RaisePropertyChanged(() => CanMoveCurrentKeyFrame);
        }

        /// <summary>
        /// Converts a drag in view units to time at 50 units per time unit times ZoomFactor; with
        /// zoom 2 a 100-unit drag adds 1. The raw sum is assigned first, then rounded in integer
        /// mode or snapped to the nearest master mark within 0.025 × ZoomFactor, and finally
        /// rounded to 2 decimals and passed through Clamp(0, Length).
        /// </summary>
        public void OnCurrentTimeThumbDragDelta(double change)
        {
            var deltaTime = change / (50d * Parameters.ZoomFactor);
            var resultingTime = CurrentTime = CurrentTime + deltaTime;
            if (UseIntegerValues)
            {
                resultingTime = Math.Round(resultingTime);
            }
            else if (SnapToKeyFrames)
            {
                var snapThreshold = 0.025*parameters.ZoomFactor;
                var keyFrame = MasterTimeLine.Frames.Where(x => DoubleUtilities.IsClose(x.Time, resultingTime, snapThreshold))
                    .OrderBy(x => Math.Abs(x.Time - resultingTime)).FirstOrDefault();
                if (keyFrame != null)
                {
                    resultingTime = keyFrame.Time;
                }
            }

            CurrentTime = Math.Round(resultingTime, 2).Clamp(0, Length);
        }

        /// <summary>
        /// In preview mode, values are pushed once the drag ends rather than on every delta.
        /// </summary>
        public void OnCurrentTimeThumbDragCompleted()
        {
            if (PreviewMode)
            {
                Push();
            }
        }


        /// <summary>
        /// The master is reselected only when it has no current frame or that frame sits at a
        /// different time; all timelines are reselected every time.
        /// </summary>
        private void UpdateSelectedKeyFrame()
        {
            if (!MasterTimeLine.HasCurrentFrame || MasterTimeLine.CurrentFrame.Time != currentTime)
            {
                MasterTimeLine.SelectKeyFrame(CurrentTime);
            }

            foreach (var timeLine in TimeLines)
            {
                timeLine.SelectKeyFrame(CurrentTime);
            }
        }

        /// <summary>
        /// Ignores frames that are not master marks. Otherwise it selects exactly the timelines
        /// that have a frame at that mark's time and deselects the rest.
        /// </summary>
        private void SelectMasterKeyFrame(KeyFrame masterKeyFrame)
        {
            if (!MasterTimeLine.Frames.Contains(masterKeyFrame))
            {
                return;
            }

            foreach (var timeLine in TimeLines)
            {
                timeLine.IsSelected = timeLine.Frames.Any(f => f.Time == masterKeyFrame.Time);
            }
        }

        /// <summary>
        /// Calls PullValue at the current time on each selected timeline, then raises
        /// HasCurrentKeyFrame so bindings re-read it after the timelines change.
        /// </summary>
        private void Pull()
        {
            foreach (var timeLine in TimeLines.Where(x => x.IsSelected))
            {
                timeLine.PullValue(CurrentTime);
            }
            ChangeNotifierFactory.RaisePropertyChanged(() => HasCurrentKeyFrame);
        }

        /// <summary>
        /// The counterpart to Pull: calls PushValue at the current time on each selected timeline,
        /// and raises no notifications.
        /// </summary>
        private void Push()
        {
            foreach (var timeLine in TimeLines.Where(x => x.IsSelected))
            {
                timeLine.PushValue(CurrentTime);
            }
        }

        private void MoveUp()
        {
            var oldIndex = TimeLines.IndexOf(CurrentTimeLine);
            var newIndex = oldIndex--;
            TimeLines.Move(oldIndex, newIndex);
            MoveUpCommand.RaiseCanExecuteChanged();
            MoveDownCommand.RaiseCanExecuteChanged();
        }

        private void MoveDown()
        {
            var oldIndex = TimeLines.IndexOf(CurrentTimeLine);
            var newIndex = oldIndex++;
            TimeLines.Move(oldIndex, newIndex);
            MoveUpCommand.RaiseCanExecuteChanged();
            MoveDownCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Iterates over a snapshot, because removing items from the ObservableCollection while
        /// enumerating it would throw.
        /// </summary>
        private void DeleteTimeLines()
        {
            foreach (var selectedTimeLine in TimeLines.Where(x => x.IsSelected).ToList())
            {
                TimeLines.Remove(selectedTimeLine);
            }

            OnTimeLineSelectedChanged();
            ChangeNotifierFactory.RaisePropertyChanged(() => CanSelectAll);
        }
        
        /// <summary>
        /// The handler is copied to a local so an unsubscription between the null check and the
        /// call cannot leave a null delegate to invoke.
        /// </summary>
        private void OnRequestScrollToCurrentTime(bool centerView)
        {
            var handler = RequestScrollToCurrentTime;
            if (handler != null)
            {
                handler(centerView);
            }
        }
    }
}
