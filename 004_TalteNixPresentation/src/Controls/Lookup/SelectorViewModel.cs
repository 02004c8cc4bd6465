/*
 * Holds a list of items and one change-notifying selection. Subscribers can veto a selection
 * before it is stored and are told about it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using TalteNix.Presentation;
using TalteNix.Notification;

namespace TalteNix.Presentation.Controls.Lookup
{
  public class SelectorViewModel<T> : GenericViewModel
  {
    private readonly ChangeNotifier<T> selectedItem;

    public SelectorViewModel()
      : this(Enumerable.Empty<T>())
    {
    }

    public SelectorViewModel(IEnumerable<T> items)
    {
      this.selectedItem = this.ChangeNotifierFactory.Create(() => this.SelectedItem);

      this.ItemsSource = new ObservableCollection<T>(items);
    }

    public ObservableCollection<T> ItemsSource { get; private set; }

    public event Action<T> SelectedItemChanged;

    public event Func<T, T, bool> SelectedItemChanging;

    public T SelectedItem
    {
      get => this.selectedItem.Value;
      set
      {
        // There is no equality check, so setting the same item again still runs both events.
        if (this.OnSelectedItemChanging(this.selectedItem.Value, value))
        {
          this.selectedItem.Set(value);
          this.OnSelectedItemChanged(value);
        }
      }
    }

    protected virtual void OnSelectedItemChanged(T newValue)
    {
      Action<T> handler = this.SelectedItemChanged;
      handler?.Invoke(newValue);
    }

    protected virtual bool OnSelectedItemChanging(T oldValue, T newValue)
    {
      Func<T, T, bool> handler = this.SelectedItemChanging;
      // With several SelectedItemChanging handlers, only the last one's return value decides; with
      // none, the change is allowed.
      return handler == null || handler(oldValue, newValue);
    }
  }
}
