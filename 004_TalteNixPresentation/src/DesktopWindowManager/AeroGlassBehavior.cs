/*
 * Attaches to a WPF Window and switches its background between a transparent one, with the native
 * frame extended into the client area, and a fallback brush, depending on whether composition is
 * reported enabled. OnAttached records the window's original background and subscribes to window
 * events. Handle-dependent work waits for SourceInitialized, which captures the handle, adds a
 * message hook and applies the colors. The hook reacts to messages 798 and 799 by reapplying
 * colors and raising AeroGlassCompositionChanged.
 */
using TalteNix.Presentation.Native;
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Interactivity;
using System.Windows.Media;

namespace TalteNix.Presentation.DesktopWindowManager {
  public class AeroGlassBehavior : Behavior<Window> {

    public event EventHandler<AeroGlassCompositionChangedEventArgs> AeroGlassCompositionChanged;

    public bool AeroGlassCompositionEnabled {
      get {
        // The version test short-circuits, so the native check runs only when the major version is
        // 6 or higher; major 5 yields false without calling it.
        return Environment.OSVersion.Version.Major >= 6 && NativeDesktopWindowManagerMethods.DwmIsCompositionEnabled();
      }
    }

    /// <summary>
    /// Defaults to true, so the non-glass fallback uses the system caption gradient brushes rather
    /// than the window's original background.
    /// </summary>
    public static DependencyProperty UseSystemBackgroundProperty = DependencyProperty.Register("UseSystemBackground", typeof(bool), typeof(AeroGlassBehavior), new PropertyMetadata(true));

    public bool UseSystemBackground {
      get { return (bool)GetValue(UseSystemBackgroundProperty); }
      set { SetValue(UseSystemBackgroundProperty, value); }
    }

    protected void OnAeroGlassCompositionChanged() {
      this.SetColors(AeroGlassCompositionEnabled);
      var handler = AeroGlassCompositionChanged;
      if (handler != null) {
        handler(this, new AeroGlassCompositionChangedEventArgs(this.AeroGlassCompositionEnabled));
      }
    }

    protected override void OnAttached() {
      base.OnAttached();
      // Captured before SetColors can overwrite it; this is the brush restored when composition is
      // off and UseSystemBackground is false.
      disabledBackgroundBrush = this.AssociatedObject.Background;
      this.AssociatedObject.SourceInitialized += Window_SourceInitialized;
      this.AssociatedObject.Activated += Window_Activated;
      this.AssociatedObject.Deactivated += Window_Deactivated;
    }

    protected override void OnDetaching() {
      // Removes the hook that Window_SourceInitialized added, so messages stop reaching WndProc.
      this.hwndSource.RemoveHook(this.WndProc);
      base.OnDetaching();
    }

    /// <summary>
    /// The frame call needs windowHandle, which is why the first call comes from
    /// Window_SourceInitialized rather than OnAttached.
    /// </summary>
    private void SetColors(bool aero) {
      if (aero) {
        this.AssociatedObject.Background = Brushes.Transparent;
        var margins = new MARGINS(true);
        NativeDesktopWindowManagerMethods.DwmExtendFrameIntoClientArea(this.windowHandle, ref margins);
      } else {
        if (!this.UseSystemBackground) {
          this.AssociatedObject.Background = disabledBackgroundBrush;
        } else {
          // The active and inactive caption brushes differ, which is why activation changes call
          // back here.
          this.AssociatedObject.Background = AssociatedObject.IsActive ? SystemColors.GradientActiveCaptionBrush : SystemColors.GradientInactiveCaptionBrush;
        }
      }
    }

    private void Window_SourceInitialized(object sender, EventArgs eventArgs) {
      var windowInteropHelper = new WindowInteropHelper(this.AssociatedObject);
      this.windowHandle = windowInteropHelper.Handle;
      this.hwndSource = HwndSource.FromHwnd(this.windowHandle);
      // Zero alpha makes the composition target clear to transparent, so the extended frame can
      // show behind the transparent Background.
      this.hwndSource.CompositionTarget.BackgroundColor = System.Windows.Media.Color.FromArgb(0, 0, 0, 0);
      this.hwndSource.AddHook(this.WndProc);
      this.SetColors(AeroGlassCompositionEnabled);
    }

    private void Window_Activated(object sender, EventArgs e) {
      if (!AeroGlassCompositionEnabled) {
        SetColors(false);
      }
    }

    private void Window_Deactivated(object sender, EventArgs e) {
      if (!AeroGlassCompositionEnabled) {
        SetColors(false);
      }
    }

    private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled) {
      // Either message reapplies colors and raises the event; any other message leaves handled
      // false and passes on.
      if (msg == 798 || msg == 799) {
        this.OnAeroGlassCompositionChanged();
        handled = true;
      }
      return IntPtr.Zero;
    }

    private IntPtr windowHandle;
    private HwndSource hwndSource;
    private Brush disabledBackgroundBrush;
  }
}
