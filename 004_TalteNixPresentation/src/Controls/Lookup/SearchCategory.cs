/*
 * A selectable search category with an id, a display name and a selection flag; setting IsSelected
 * raises PropertyChanged every time, even when the value does not change.
 */
using TalteNix.Notification;

namespace TalteNix.Presentation.Controls.Lookup
{
  public class SearchCategory : NotifyPropertyChangedBase
  {
    private bool _isSelected;

    public int Id { get; set; }

    public bool First { get; set; }

    public string DisplayName { get; set; }

    public bool IsSelected
    {
      get => _isSelected;
      set
      {
        _isSelected = value;
        this.ChangeNotifierFactory.RaisePropertyChanged(nameof(IsSelected));
      }
    }
  }
}
