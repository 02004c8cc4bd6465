/*
 * A Selector-based lookup control: a search text box feeds an external search command, and the
 * items it returns appear in a popup for picking. Typed text that reaches MinCharactersToSearch
 * runs SearchCommand. When Items change, the first item becomes InternalSelectedItem, which is the
 * keyboard highlight, and Up/Down move it. Return, Tab or a click on an item container commits the
 * highlight into SelectedItem, and that rewrites Text through TextPath or DisplayMemberPath. The
 * handlers share the _isClearing, _isChangingSelection and _isChangingItems flags so that
 * programmatic changes don't start searches or toggle the popup, and many follow-up steps are
 * posted at ContextIdle so they run after bindings and layout settle.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace TalteNix.Presentation.Controls
{
	/// <summary>
	/// A control for searching and selecting items from rather large lists.
	/// </summary>
	[TemplatePart(Name = "PART_SearchBox", Type = typeof(TextBox))]
	[TemplatePart(Name = "PART_SelectorPlaceHolder", Type = typeof(ContentControl))]
	[TemplatePart(Name = "PART_NoSuggestions", Type = typeof(ContentControl))]
	[TemplatePart(Name = "PART_SearchIndicator", Type = typeof(ContentControl))]
	[TemplatePart(Name = "PART_Popup", Type = typeof(Popup))]
	[TemplatePart(Name = "PART_DeleteButton", Type = typeof(Button))]
	[TemplatePart(Name = "PART_DropDownButton", Type = typeof(ToggleButton))]
	public class LookupBox : Selector
	{
		#region Properties

		public static readonly DependencyProperty PopupContentTemplateProperty =
			DependencyProperty.Register("PopupContentTemplate", typeof(ControlTemplate), typeof(LookupBox), new FrameworkPropertyMetadata(null));

		public ControlTemplate PopupContentTemplate
		{
			get { return (ControlTemplate)GetValue(PopupContentTemplateProperty); }
			set { SetValue(PopupContentTemplateProperty, value); }
		}

		/// <summary>
		/// Set false on losing focus, on hiding, on too-short text and on external selection
		/// changes; set true by ImmediatePopup after a search; also two-way bound to the drop-down
		/// button's IsChecked.
		/// </summary>
		public static readonly DependencyProperty IsPopupOpenProperty =
			DependencyProperty.Register("IsPopupOpen", typeof(bool), typeof(LookupBox), new PropertyMetadata(false));

		public bool IsPopupOpen
		{
			get { return (bool)GetValue(IsPopupOpenProperty); }
			set { SetValue(IsPopupOpenProperty, value); }
		}

		/// <summary>
		/// When true, a search started by typing also opens the popup at ContextIdle; otherwise it
		/// opens only through IsPopupOpen, such as the drop-down button.
		/// </summary>
		public static readonly DependencyProperty ImmediatePopupProperty =
			DependencyProperty.Register("ImmediatePopup", typeof(bool), typeof(LookupBox), new PropertyMetadata(false));

		public bool ImmediatePopup
		{
			get { return (bool)GetValue(ImmediatePopupProperty); }
			set { SetValue(ImmediatePopupProperty, value); }
		}

		public static readonly DependencyProperty PopupContentStyleProperty =
			DependencyProperty.Register("PopupContentStyle", typeof(Style), typeof(LookupBox), new PropertyMetadata(default(Style)));

		public Style PopupContentStyle
		{
			get { return (Style)GetValue(PopupContentStyleProperty); }
			set { SetValue(PopupContentStyleProperty, value); }
		}

		public static readonly DependencyProperty ShowDropDownButtonProperty =
			DependencyProperty.Register("ShowDropDownButton", typeof(bool), typeof(LookupBox), new PropertyMetadata(false));

		public bool ShowDropDownButton
		{
			get { return (bool)GetValue(ShowDropDownButtonProperty); }
			set { SetValue(ShowDropDownButtonProperty, value); }
		}

		public static readonly DependencyProperty ShowCategorySelectorProperty =
			DependencyProperty.Register("ShowCategorySelector", typeof(bool), typeof(LookupBox), new PropertyMetadata(false));

		public bool ShowCategorySelector
		{
			get { return (bool)GetValue(ShowCategorySelectorProperty); }
			set { SetValue(ShowCategorySelectorProperty, value); }
		}

		/// <summary>
		/// The text-changed handler tests and searches with this property, not with the TextBox's
		/// own text, so typed input triggers a search only once it has reached this property.
		/// </summary>
		public static readonly DependencyProperty TextProperty =
			DependencyProperty.Register("Text", typeof(string), typeof(LookupBox), new FrameworkPropertyMetadata(null));

		public string Text
		{
			get { return (string)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}

		public static readonly DependencyProperty IsReadOnlyProperty =
			DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(LookupBox), new PropertyMetadata(false));

		public bool IsReadOnly
		{
			get { return (bool)GetValue(IsReadOnlyProperty); }
			set { SetValue(IsReadOnlyProperty, value); }
		}

		public static readonly DependencyProperty ShowClearButtonProperty =
			DependencyProperty.Register("ShowClearButton", typeof(bool), typeof(LookupBox), new PropertyMetadata(true));

		public bool ShowClearButton
		{
			get { return (bool)GetValue(ShowClearButtonProperty); }
			set { SetValue(ShowClearButtonProperty, value); }
		}

		public static readonly DependencyProperty ApplyItemTemplateToSelectedItemProperty =
			DependencyProperty.Register("ApplyItemTemplateToSelectedItem", typeof(bool), typeof(LookupBox), new PropertyMetadata(false));

		public bool ApplyItemTemplateToSelectedItem
		{
			get { return (bool)GetValue(ApplyItemTemplateToSelectedItemProperty); }
			set { SetValue(ApplyItemTemplateToSelectedItemProperty, value); }
		}

		/// <summary>
		/// Property path that UpdateText evaluates against SelectedItem to produce Text; when null,
		/// DisplayMemberPath is used instead.
		/// </summary>
		public static readonly DependencyProperty TextPathProperty =
			DependencyProperty.Register("TextPath", typeof(string), typeof(LookupBox), new PropertyMetadata(null));

		public string TextPath
		{
			get { return (string)GetValue(TextPathProperty); }
			set { SetValue(TextPathProperty, value); }
		}

		public static readonly DependencyProperty DeleteCommandProperty =
			DependencyProperty.Register("DeleteCommand", typeof(ICommand), typeof(LookupBox), new PropertyMetadata(null));

		public ICommand DeleteCommand
		{
			get { return (ICommand)GetValue(DeleteCommandProperty); }
			set { SetValue(DeleteCommandProperty, value); }
		}

		/// <summary>
		/// Written only in OnApplyTemplate through this key, so SearchBox stays null until a
		/// template containing PART_SearchBox is applied.
		/// </summary>
		private static readonly DependencyPropertyKey SearchBoxPropertyKey =
			DependencyProperty.RegisterReadOnly("SearchBox", typeof(TextBox), typeof(LookupBox), new PropertyMetadata());

		public static readonly DependencyProperty SearchBoxProperty =
			SearchBoxPropertyKey.DependencyProperty;

		/// <summary>
		/// The SearchBox control
		/// </summary>
		public TextBox SearchBox
		{
			get { return GetValue(SearchBoxProperty) as TextBox; }
		}

		/// <summary>
		/// Default 1. With 3, typing "ab" runs no search and closes the popup, while "abc" calls
		/// SearchCommand with "abc".
		/// </summary>
		public static readonly DependencyProperty MinCharactersToSearchProperty =
			DependencyProperty.Register("MinCharactersToSearch", typeof(int), typeof(LookupBox), new PropertyMetadata(1));

		public int MinCharactersToSearch
		{
			get { return (int)GetValue(MinCharactersToSearchProperty); }
			set { SetValue(MinCharactersToSearchProperty, value); }
		}

		public static readonly DependencyProperty SearchCommandProperty =
			DependencyProperty.Register("SearchCommand", typeof(ICommand), typeof(LookupBox), new PropertyMetadata(null));

		public ICommand SearchCommand
		{
			get { return (ICommand)GetValue(SearchCommandProperty); }
			set { SetValue(SearchCommandProperty, value); }
		}

		/// <summary>
		/// While true, the no-suggestions part stays collapsed even if Items is empty, so a running
		/// search is not shown as having no results.
		/// </summary>
		public static readonly DependencyProperty IsSearchingProperty =
			DependencyProperty.Register("IsSearching", typeof(bool), typeof(LookupBox), new PropertyMetadata(false));

		public bool IsSearching
		{
			get { return (bool)GetValue(IsSearchingProperty); }
			set { SetValue(IsSearchingProperty, value); }
		}

		/// <summary>
		/// The highlighted item while browsing the popup; it differs from SelectedItem until
		/// Return, Tab or a click commits it. It is reset to the first item whenever Items change.
		/// </summary>
		public static readonly DependencyProperty InternalSelectedItemProperty =
			DependencyProperty.Register("InternalSelectedItem", typeof(object), typeof(LookupBox), new PropertyMetadata(null));

		public object InternalSelectedItem
		{
			get { return GetValue(InternalSelectedItemProperty); }
			set { SetValue(InternalSelectedItemProperty, value); }
		}

		public static readonly DependencyProperty SelectorTemplateProperty =
			DependencyProperty.Register("SelectorTemplate", typeof(ControlTemplate), typeof(LookupBox), new PropertyMetadata(null, OnSelectorTemplateChanged));

		public ControlTemplate SelectorTemplate
		{
			get { return (ControlTemplate)GetValue(SelectorTemplateProperty); }
			set { SetValue(SelectorTemplateProperty, value); }
		}

		/// <summary>
		/// Compared with == against the runtime type, so subclasses don't match; when null, clicks
		/// in the selector never select anything.
		/// </summary>
		public static readonly DependencyProperty ItemContainerTypeProperty =
			DependencyProperty.Register("ItemContainerType", typeof(Type), typeof(LookupBox), new PropertyMetadata(null));

		public Type ItemContainerType
		{
			get { return (Type)GetValue(ItemContainerTypeProperty); }
			set { SetValue(ItemContainerTypeProperty, value); }
		}

		public static readonly DependencyProperty WatermarkTextProperty =
			DependencyProperty.Register("WatermarkText", typeof(string), typeof(LookupBox), new PropertyMetadata(null));

		public string WatermarkText
		{
			get { return (string)GetValue(WatermarkTextProperty); }
			set { SetValue(WatermarkTextProperty, value); }
		}

		public static readonly DependencyProperty WaterMarkStyleProperty =
			DependencyProperty.Register("WaterMarkStyle", typeof(Style), typeof(LookupBox), new PropertyMetadata(null));

		public Style WaterMarkStyle
		{
			get { return (Style)GetValue(WaterMarkStyleProperty); }
			set { SetValue(WaterMarkStyleProperty, value); }
		}

		public static readonly DependencyProperty ViewModelProperty =
			DependencyProperty.Register("ViewModel", typeof(object), typeof(LookupBox), new PropertyMetadata(null, OnViewModelChanged));

		public object ViewModel
		{
			get { return GetValue(ViewModelProperty); }
			set { SetValue(ViewModelProperty, value); }
		}

        /// <summary>
        /// True only while the previous view model's bindings are being removed; the text, item and
        /// selection handlers return early while it is set.
        /// </summary>
        private bool _isClearing;

		private static void OnViewModelChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			var target = obj as LookupBox;
			if (target == null) return;

			// Only SelectedItem is two-way; the others use the default one-way mode, so Text
			// written by UpdateText does not flow back to the view model.
			var itemsSource = new Binding("Items") { Source = e.NewValue };
			var selectedItem = new Binding("SelectedItem") { Source = e.NewValue, Mode = BindingMode.TwoWay };
			var searchCommand = new Binding("SearchCommand") { Source = e.NewValue };
			var deleteCommand = new Binding("DeleteCommand") { Source = e.NewValue };
			var text = new Binding("Text") { Source = e.NewValue };
			var isSearching = new Binding("IsSearching") { Source = e.NewValue };

            // Clearing ItemsSource and SelectedItem raises item, selection and text change
            // callbacks; the flag keeps those from starting searches or rewriting state mid-swap.
            target._isClearing = true;
			BindingOperations.ClearBinding(target, ItemsSourceProperty);
			BindingOperations.ClearBinding(target, SelectedItemProperty);
			BindingOperations.ClearBinding(target, SearchCommandProperty);
			BindingOperations.ClearBinding(target, DeleteCommandProperty);
			BindingOperations.ClearBinding(target, TextProperty);
			BindingOperations.ClearBinding(target, IsSearchingProperty);
            target._isClearing = false;

            // Rebinding happens after the flag is cleared, so the new view model's values do pass
            // through those handlers. The view model must expose Items, SelectedItem,
            // SearchCommand, DeleteCommand, Text and IsSearching under those names.
            target.SetBinding(ItemsSourceProperty, itemsSource);
			target.SetBinding(SelectedItemProperty, selectedItem);
			target.SetBinding(SearchCommandProperty, searchCommand);
			target.SetBinding(DeleteCommandProperty, deleteCommand);
			target.SetBinding(TextProperty, text);
			target.SetBinding(IsSearchingProperty, isSearching);
		}

		#endregion

		#region Locals

		private TextBox _searchBox;
		private Popup _popup;
		private ContentControl _selectorPlaceHolder;
		private ContentControl _noSuggestions;

		private bool _isChangingSelection;
		private bool _isChangingItems;
		private bool UserTextChanged;

		#endregion

		#region Overrides

		/// <summary>
		/// Each template part is optional; handlers are attached only for parts that are found, so
		/// without PART_SearchBox no key, focus or search handling happens.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

            _searchBox = Template.FindName("PART_SearchBox", this) as TextBox;
			if (_searchBox != null)
			{
				SetValue(SearchBoxPropertyKey, _searchBox);
				_searchBox.TextChanged += SearchBoxOnTextChanged;
				_searchBox.PreviewKeyDown += SearchBox_OnKeyDown;
				_searchBox.LostKeyboardFocus += SearchBox_OnLostKeyboardFocus;
				_searchBox.GotKeyboardFocus += SearchBox_OnGotKeyboardFocus;
			}

			_selectorPlaceHolder = Template.FindName("PART_SelectorPlaceHolder", this) as ContentControl;
			if (_selectorPlaceHolder != null)
			{
				_selectorPlaceHolder.KeyDown += SearchBox_OnKeyDown;
				_selectorPlaceHolder.PreviewMouseLeftButtonDown += SelectorOnPreviewMouseLeftButtonDown;
			}

			_popup = Template.FindName("PART_Popup", this) as Popup;
			// Repositioning is wired only when both parts exist, because OnLayoutUpdated nudges
			// _popup in response to the search box's layout changes.
			if (_popup != null && _searchBox != null)
			{
				_searchBox.LayoutUpdated += OnLayoutUpdated;
				_popup.Opened += PopupOnOpened;
				_popup.Closed += PopupOnClosed;
			}

			var dropdownbutton = Template.FindName("PART_DropDownButton", this) as ToggleButton;
			if (dropdownbutton != null)
			{
				// Two-way binding keeps the toggle in step: checking it opens the popup, and
				// closing the popup elsewhere unchecks it.
				dropdownbutton.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsPopupOpen") { Source = this, Mode = BindingMode.TwoWay });
				dropdownbutton.Click += (sender, args) =>
				{
					// Opening through the button searches with a single space, which skips the
					// CanExecute and MinCharactersToSearch checks used for typed text.
					if (dropdownbutton.IsChecked == true && SearchCommand != null)
					{
						SearchCommand.Execute(" ");
					}
				};
			}

			// Hiding the control closes its popup so the list does not stay open for a control
			// that is no longer visible.
			IsVisibleChanged += (sender, args) =>
			{
				if (!IsVisible)
				{
					IsPopupOpen = false;
				}
			};

			_noSuggestions = Template.FindName("PART_NoSuggestions", this) as ContentControl;
		}
		
		/// <summary>
		/// Unsubscribes the window-move handler added in PopupOnOpened, so window moves trigger
		/// repositioning only while the popup is open.
		/// </summary>
		void PopupOnClosed(object sender, EventArgs eventArgs)
		{
			var window = Window.GetWindow(this);
			if (window != null)
				window.LocationChanged -= OnLayoutUpdated;
		}

		void PopupOnOpened(object sender, EventArgs eventArgs)
		{
			var window = Window.GetWindow(this);
			if (window != null)
				window.LocationChanged += OnLayoutUpdated;
		}

		/// <summary>
		/// Reached from the search box's LayoutUpdated and from window moves; it does nothing while
		/// the popup is closed, and its net change to VerticalOffset is zero.
		/// </summary>
		void OnLayoutUpdated(object sender, EventArgs eventArgs)
		{
			if (IsPopupOpen)
			{
				// Force the items popup control to reposition
				_popup.VerticalOffset += 0.001;
				_popup.VerticalOffset -= 0.001;
			}
		}

		/// <summary>
		/// Posted at ContextIdle so the placeholder has applied the new template before
		/// PART_Selector is looked up; this control's group styles are then appended to that
		/// selector. Before OnApplyTemplate the placeholder is null and nothing happens.
		/// </summary>
		private static void OnSelectorTemplateChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			var sender = obj as LookupBox;
			var template = e.NewValue as ControlTemplate;
			if (sender == null || template == null || sender._selectorPlaceHolder == null) return;

			sender.Dispatcher.BeginInvoke(new Action(() =>
			{
				sender._selectorPlaceHolder.ApplyTemplate();
				if (sender._selectorPlaceHolder.Template == template)
				{
					var selector = template.FindName("PART_Selector", sender._selectorPlaceHolder) as ItemsControl;
					if (selector != null)
					{
						foreach(var groupStyle in sender.GroupStyle)
						{
							selector.GroupStyle.Add(groupStyle);
						}
					}
				}
			}), DispatcherPriority.ContextIdle);
		}

		/// <summary>
		/// Selecting everything on focus lets the next keystroke replace the current text instead
		/// of appending to it.
		/// </summary>
		private void SearchBox_OnGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			SelectAllText();
		}

		private void SearchBox_OnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			base.OnLostKeyboardFocus(e);

			// When tabbing focus could be stuck in popup so force close
			if (UserTextChanged)
			{
				_isChangingSelection = true;
				IsPopupOpen = false;
				UpdateText();
				_isChangingSelection = false;
			}
			else
				IsPopupOpen = false;
		}

		/// <summary>
		/// Key handling
		/// </summary>
		private void SearchBox_OnKeyDown(object sender, KeyEventArgs e)
		{
			if (IsPopupOpen)
			{
				switch (e.Key)
				{
					case Key.Up:
						TryChangeSelectedIndex(-1);
						// Marking Up/Down as handled keeps them from also moving the caret or the
						// selector's own selection.
						e.Handled = true;
						break;
					case Key.Down:
						TryChangeSelectedIndex(1);
						e.Handled = true;
						break;
					case Key.Escape:
						// Moving focus to the control itself makes the search box lose focus, and
						// its lost-focus handler closes the popup.
						this.Focus();
						break;
					case Key.Return:
					case Key.Tab:
						// Commits the highlight. SetCurrentValue keeps the view model's two-way
						// binding on SelectedItem in place, and the key is left unhandled so Tab
						// still moves focus.
						SetCurrentValue(SelectedItemProperty, InternalSelectedItem);
						SelectAllText();
						break;
				}
			}
		}

		private void SelectorOnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Walks up from the element under the mouse to the nearest ItemContainerType ancestor,
			// and accepts its DataContext only if that object is one of Items.
			var dependencyObject = Mouse.DirectlyOver as DependencyObject;
			if (dependencyObject != null)
			{
				var ancestor = Ancestor(dependencyObject, ItemContainerType) as FrameworkElement;
				if (ancestor != null)
				{
					if (Items.Contains(ancestor.DataContext))
					{
						SetCurrentValue(SelectedItemProperty, ancestor.DataContext);
						SelectAllText();
						// Delay focus set until after Select has processed on SearchBox 
						if (_searchBox != null)
						{
							Dispatcher.BeginInvoke((Action)(() => Keyboard.Focus(_searchBox)), DispatcherPriority.ContextIdle);
						}
					}
				}
			}
		}

		private void SearchBoxOnTextChanged(object sender, TextChangedEventArgs e)
		{
			if (_isClearing) return;
			// Records whether the change happened while focus was inside the control; that is,
			// typing rather than a programmatic update.
			UserTextChanged = IsKeyboardFocusWithin;

			//Reset the suggestions label visibility to collapsed
			if (_noSuggestions != null)
			{
				_noSuggestions.Visibility = Visibility.Collapsed;
			}

			// A search needs every condition here; CanExecute receives the same Text that is then
			// executed.
			if (IsEnabled && !IsReadOnly && !_isChangingSelection && SearchCommand != null && SearchCommand.CanExecute(Text) && IsKeyboardFocusWithin && Text != null && Text.Length >= MinCharactersToSearch)
			{
				SearchCommand.Execute(Text);

				// if suggestions are found the popup only opens when
				// hitting the popup button - so open immediately
				if (ImmediatePopup && !IsPopupOpen)
				{
					// Delay setting IsPopupOpen until the new list has been populated.
					Dispatcher.BeginInvoke((Action)(() =>
					{
					    if (IsVisible)
					    {
					        IsPopupOpen = true;
					    }
					}), DispatcherPriority.ContextIdle);
				}
			}
			else
			{
				// The popup is closed only for null or too-short text; if the search was blocked
				// for another reason, such as no focus or read-only, the popup is left as it is.
				if (Text == null || Text.Length < MinCharactersToSearch)
				{
					IsPopupOpen = false;
				}
			}
		}

		// select all text in searchbox
		private void SelectAllText()
		{
			if (_searchBox != null)
			{
				// Deferred to ContextIdle so the selection is made after pending focus and input
				// processing has finished.
				this.Dispatcher.BeginInvoke((Action)(() => _searchBox.SelectAll()), DispatcherPriority.ContextIdle);
			}
		}

		private void UpdateText()
		{
			// Update our text property to match our new selection
			var path = TextPath ?? this.DisplayMemberPath;
			// With neither TextPath nor DisplayMemberPath set, Text is left unchanged.
			if (!string.IsNullOrEmpty(path))
			{
				// A one-time binding on a throwaway DependencyObject, with Label.TagProperty as
				// the slot, evaluates any binding path against SelectedItem. With TextPath "Name"
				// and an item whose Name is "Item A", Text becomes "Item A"; a result that is not
				// a string sets Text to null.
				DependencyObject dummy = new DependencyObject();
				BindingOperations.SetBinding(dummy, Label.TagProperty, new Binding(path) { Mode = BindingMode.OneTime, Source = SelectedItem });

				SetCurrentValue(TextProperty, dummy.GetValue(Label.TagProperty) as string);
			}

			this.Dispatcher.BeginInvoke((Action)delegate { _isChangingSelection = false; }, DispatcherPriority.ContextIdle);
			// Moves the highlight to the committed item, so arrow keys continue from the
			// selection.
			if (InternalSelectedItem != SelectedItem) InternalSelectedItem = SelectedItem;

		}

		protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
		{
			if (_isClearing) return;
			// Set only around the base call, so selection changes the base raises while items
			// change neither close the popup nor rewrite Text.
			_isChangingItems = true;

			base.OnItemsChanged(e);

			this.Dispatcher.BeginInvoke((Action)delegate
			{
				var items = Items.OfType<object>();
				// Highlights the first item: after a search returns [A, B, C],
				// InternalSelectedItem is A and Return commits A; an empty result sets it to null.
				if (InternalSelectedItem != items.FirstOrDefault()) InternalSelectedItem = items.FirstOrDefault();

				if (_noSuggestions != null)
				{
					// The no-suggestions part is shown only when the search has finished and
					// returned no items.
					_noSuggestions.Visibility = IsSearching || items.Any() ? Visibility.Collapsed : Visibility.Visible;
				}
			}, DispatcherPriority.ContextIdle);

			_isChangingItems = false;
		}

		protected override void OnSelectionChanged(SelectionChangedEventArgs e)
		{
			if (_isClearing) return;
			_isChangingSelection = true;

			base.OnSelectionChanged(e);

			// Selection changes caused by item updates are skipped here; other changes close the
			// popup and update Text.
			if (!_isChangingItems)
			{
				// Close the popup once the selected item changed externally
				// (e.g. navigating back to this view and already had a selection)
				if (IsPopupOpen)
					IsPopupOpen = false;

				UpdateText();
			}

			_isChangingSelection = false;
		}

		#endregion

		/// <summary>
		/// Steps the highlight one place and stops at both ends. With three items and the highlight
		/// at index 2, Down does nothing. A highlight not found in Items gives index -1, so Down
		/// moves to index 0 and Up does nothing; an empty list never changes it.
		/// </summary>
		private void TryChangeSelectedIndex(int direction)
		{
			var index = Items.IndexOf(InternalSelectedItem);
			if (index > 0 && direction == -1)
			{
				SetCurrentValue(InternalSelectedItemProperty, Items[index - 1]);
			}
			if (index < Items.Count - 1 && direction == 1)
			{
				SetCurrentValue(InternalSelectedItemProperty, Items[index + 1]);
			}
		}

		/// <summary>
		/// Matches the exact type. It follows the logical Parent for FrameworkContentElement nodes,
		/// which have no visual parent, and VisualTreeHelper.GetParent otherwise, returning null
		/// when it reaches the root.
		/// </summary>
		private static object Ancestor(DependencyObject element, Type type)
		{
			if (element == null) return null;
			if (element.GetType() == type) return element;
			if (element is FrameworkContentElement)
			{
				return Ancestor((element as FrameworkContentElement).Parent, type);
			}
			return Ancestor(VisualTreeHelper.GetParent(element), type);
		}
	}
}
