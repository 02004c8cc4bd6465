/*
 * Extends INotifyPropertyChanged with a method that requests a change notification by property
 * name.
 */
using System.ComponentModel;

namespace TalteNix.Wpf.Light.Mvvm
{
    public interface IRaisePropertyChanged : INotifyPropertyChanged
    {
        void RaisePropertyChanged(string propertyName);
    }

}
