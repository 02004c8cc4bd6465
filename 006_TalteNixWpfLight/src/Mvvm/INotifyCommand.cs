/*
 * Extends ICommand with a method for requesting a CanExecuteChanged notification.
 */
using System.Windows.Input;

namespace TalteNix.Wpf.Light.Mvvm
{
    public interface INotifyCommand : ICommand
    {
        void RaiseCanExecuteChanged();
    }

}
