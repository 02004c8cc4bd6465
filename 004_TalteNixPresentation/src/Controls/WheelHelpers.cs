/*
 * Turns mouse-wheel notches on an element into changes of an attached Target value. Setting
 * MouseWheelAdjustment hooks the wheel handler. Each notch adds plus or minus the adjustment to an
 * attached accumulator. The first notch in a burst also schedules one ApplicationIdle dispatcher
 * callback, which adds the whole accumulator to Target, clears it and re-arms scheduling. Several
 * fast notches therefore reach Target as a single update.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace TalteNix.Presentation.Controls
{
    /// <summary>
    /// State lives in attached properties on each element, so one static handler serves any number
    /// of elements.
    /// </summary>
    public static class WheelHelpers
    {
        #region TargetProperty 依存プロパティ

        /// <summary>
        /// スクロールビューアに対して物理なスクロール位置
        /// </summary>
        /// <remarks>
        /// 仮想的なスクロール位置 <see cref="ScrollViewer.VerticalOffset"/> <see cref="ScrollViewer.HorizontalOffset"/>
        /// </remarks>
        public static readonly DependencyProperty TargetProperty = DependencyProperty.RegisterAttached(
            "Target", typeof(double), typeof(WheelHelpers),
            new PropertyMetadata(0.0)
            );

        #endregion TargetProperty 依存プロパティ

        #region MouseWheelAdjustmentProperty 依存プロパティ

        /// <summary>
        /// マウスホイールの移動量
        /// </summary>
        public static readonly DependencyProperty MouseWheelAdjustmentProperty = DependencyProperty.RegisterAttached(
            "MouseWheelAdjustment", typeof(double), typeof(UIElement),
            new PropertyMetadata(0.0, AdjustmentChanged)
            );


        #endregion MouseWheelAdjustmentProperty 依存プロパティ

        #region MouseWheelAccumulatedChanges 依存プロパティ

        /// <summary>
        /// マウスホイールの移動量蓄積に使う
        /// </summary>
        public static readonly DependencyProperty MouseWheelAccumulatedChangesProperty = DependencyProperty.RegisterAttached(
            "MouseWheelAccumulatedChanges", typeof(double), typeof(UIElement),
            new PropertyMetadata(0.0)
            );

        #endregion MouseWheelAccumulatedChanges 依存プロパティ

        #region MouseWheelDispatchedProperty 依存プロパティ

        /// <summary>
        /// ホイール情報を反映させるバックグラウンド処理が起動しているか
        /// </summary>
        public static readonly DependencyProperty MouseWheelDispatchedProperty = DependencyProperty.Register(
            "MouseWheelDispatched", typeof(bool), typeof(UIElement),
             new PropertyMetadata(false)
             );

        #endregion MouseWheelDispatchedProperty 依存プロパティ

        private static void AdjustmentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Removing first keeps repeated adjustment changes from stacking handlers. The handler
            // is never removed, even when the adjustment returns to 0.
            Mouse.RemoveMouseWheelHandler(d, OnMouseWheel);
            Mouse.AddMouseWheelHandler(d, OnMouseWheel);
        }

        /// <summary>
        /// マウスホイール処理
        /// </summary>
        private static void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var control = sender as UIElement;

            if (control == null)
            {
                return;
            }

            // Only the sign of Delta counts, and zero counts as positive. With an adjustment of
            // 20, a notch in either direction moves Target by exactly 20 whatever the wheel's step
            // size.
            var delta = e.Delta < 0 ? -1.0 : 1.0;
            delta *= GetMouseWheelAdjustment(control);

            // Notches arriving before the idle callback runs add up here: three downward notches
            // at 20 give −60.
            var changes = GetMouseWheelAccumulatedChanges(control);
            changes += delta;

            SetMouseWheelAccumulatedChanges(control, changes);

            // The flag stays true until UpdateTarget runs, so a burst queues only one callback.
            if (!GetMouseWheelDispatched(control))
            {
                SetMouseWheelDispatched(control, true);

                // ApplicationIdle defers the update until the dispatcher has no higher-priority
                // work, letting the burst finish accumulating.
                control.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, (Action)(() => UpdateTarget(control)));
            }
            // Marking the event handled stops it routing further, so parent controls do not also
            // scroll.
            e.Handled = true;
        }

        /// <summary>
        /// バックグラウンド処理でコンポーネントのスクロール位置を更新する
        /// </summary>
        private static void UpdateTarget(UIElement control)
        {
            // Target is relative: the accumulated −60 moves a Target of 100 to 40.
            var changes = GetMouseWheelAccumulatedChanges(control) + GetTarget(control);

            SetTarget(control, changes);
            // Clearing the accumulator before clearing the flag means the next notch starts from
            // zero and schedules a fresh update.
            SetMouseWheelAccumulatedChanges(control, 0.0);
            SetMouseWheelDispatched(control, false);
        }

        #region ConmposableProperty アクセッサ

        /// <summary>
        /// <see cref="MouseWheelAdjustmentProperty"/> の値を設定
        /// </summary>
        public static void SetMouseWheelAdjustment(UIElement element, double value) => element.SetValue(MouseWheelAdjustmentProperty, value);

        /// <summary>
        /// <see cref="MouseWheelAdjustmentProperty"/> の値を取得
        /// </summary>
        public static double GetMouseWheelAdjustment(UIElement element) => (double)element.GetValue(MouseWheelAdjustmentProperty);

        /// <summary>
        /// <see cref="MouseWheelAccumulatedChangesProperty"/> の値を設定
        /// </summary>
        public static void SetMouseWheelAccumulatedChanges(UIElement element, double value) => element.SetValue(MouseWheelAccumulatedChangesProperty, value);

        /// <summary>
        /// <see cref="MouseWheelAccumulatedChangesProperty"/> の値を取得
        /// </summary>
        public static double GetMouseWheelAccumulatedChanges(UIElement element) => (double)element.GetValue(MouseWheelAccumulatedChangesProperty);

        /// <summary>
        /// <see cref="MouseWheelDispatchedProperty"/> の値を設定
        /// </summary>
        public static void SetMouseWheelDispatched(UIElement element, bool value) => element.SetValue(MouseWheelDispatchedProperty, value);

        /// <summary>
        /// <see cref="MouseWheelDispatchedProperty"/> の値を取得
        /// </summary>
        public static bool GetMouseWheelDispatched(UIElement element) => (bool)element.GetValue(MouseWheelDispatchedProperty);

        /// <summary>
        /// <see cref="TargetProperty"/> の値を設定
        /// </summary>
        public static void SetTarget(UIElement element, double value) => element.SetValue(TargetProperty, value);

        /// <summary>
        /// <see cref="TargetProperty"/> の値を取得
        /// </summary>
        public static double GetTarget(UIElement element) => (double)element.GetValue(TargetProperty);

        #endregion ConmposableProperty アクセッサ
    }
}
