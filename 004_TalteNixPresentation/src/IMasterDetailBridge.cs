/*
 * Holds a settable detail object, says whether it may change, and raises property-change
 * notifications.
 */
using System.ComponentModel;

namespace TalteNix.Presentation
{
    public interface IMasterDetailBridge : INotifyPropertyChanged
    {
        object Detail { get; set; }
        bool CanChangeDetail { get; }
    }
}
