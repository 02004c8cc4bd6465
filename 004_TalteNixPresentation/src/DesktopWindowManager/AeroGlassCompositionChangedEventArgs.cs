/*
 * Carries the composition state read when AeroGlassBehavior raises its change event, exposed
 * read-only as GlassAvailable.
 */
using System;

namespace TalteNix.Presentation.DesktopWindowManager {
  public class AeroGlassCompositionChangedEventArgs : EventArgs {
    internal AeroGlassCompositionChangedEventArgs(bool avilability) {
      availability = avilability;
    }

    private readonly bool availability;

    public bool GlassAvailable {
      get { return availability; }
    }
  }
}
