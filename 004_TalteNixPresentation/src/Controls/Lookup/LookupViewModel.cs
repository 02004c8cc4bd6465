/*
 * A search-and-pick view model. A search command replaces the selectable items with the results of
 * a pluggable SearchFunction, and choosing an item fills Text and notifies the caller through
 * pluggable callbacks. Search categories live in a second selector; choosing one flags it, clears
 * the flag on the rest and reruns the last search.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using TalteNix.Presentation;
using TalteNix.Notification;
using TalteNix.Wpf.Light.Mvvm;

namespace TalteNix.Presentation.Controls.Lookup
{
  public class LookupViewModel<T> : SelectorViewModel<T> where T : class
  {
    private readonly ChangeNotifier<string> text;
    private readonly SelectorViewModel<SearchCategory> categories;

    public LookupViewModel()
    {
      this.text = this.ChangeNotifierFactory.Create(() => this.Text);
      this.SelectCategoryCommand = Command.CreateSyncParam<SearchCategory>((x) =>
      {
        this.Categories.SelectedItem = x;
      });

      this.SearchCommand = Command.CreateSyncParam<string>(this.OnSearch);
      this.DeleteCommand = Command.CreateSync(this.Delete);

      this.categories = new SelectorViewModel<SearchCategory>();
      this.categories.SelectedItemChanged += this.OnSearchCategoryChanged;
      // ItemsSource already exists here because the base constructor creates it before this body
      // runs.
      this.Items = CollectionViewSource.GetDefaultView(this.ItemsSource);
    }

    public SelectorViewModel<SearchCategory> Categories => this.categories;

    public INotifyCommand SelectCategoryCommand { get; set; }

    public INotifyCommand SearchCommand { get; private set; }

    public INotifyCommand DeleteCommand { get; set; }

    public string Text
    {
      get => this.text.Value;
      set => this.text.Set(value);
    }

    public ICollectionView Items { get; private set; }

    protected string LastSearchString { get; set; }

    /// <summary>
    /// These delegates default to no-ops or empty results, so they can be called before a caller
    /// assigns them.
    /// </summary>
    public Func<object, string, IEnumerable<T>> SearchFunction = (a, c) => Enumerable.Empty<T>();

    public Action<object, T> ItemSelectedFunction = (a, c) => { };

    public Action<object, T> ItemClearedFunction = (a, c) => {};

    public Func<object, T, string > GetItemSelectedTextFunction = (a, c) => string.Empty;

    public void RefreshItems()
    {
      // Before any search has run, this passes null to SearchFunction.
      this.OnSearch(this.LastSearchString);
    }

    protected override void OnSelectedItemChanged(T value)
    {
      // A null selection clears the text, and ItemSelectedFunction is still called with null.
      this.Text = value != null ? this.GetItemSelectedTextFunction(this, value) : string.Empty;
      this.ItemSelectedFunction(this, value);
      base.OnSelectedItemChanged(value);
    }

    protected virtual void OnSearch(string searchText)
    {
      this.LastSearchString = searchText;
      this.ItemsSource.Clear();
      foreach (T item in this.SearchFunction(this, searchText))
      {
        this.ItemsSource.Add(item);
      }
    }

    protected virtual void Delete()
    {
      // The selection itself is left unchanged here.
      this.ItemClearedFunction(this, this.SelectedItem);
    }

    private void OnSearchCategoryChanged(SearchCategory category)
    {
      // Every other category is unflagged first, so at most one category is flagged afterwards,
      // and none if category is null.
      this.Categories.ItemsSource.Where(x => x != category).ToList().ForEach(x => { x.IsSelected = false; });
      if (category != null)
      {
        category.IsSelected = true;
      }

      this.RefreshItems();
    }
  }
}
