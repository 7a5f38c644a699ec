/*
 * Extends the C1 tab control so the add button in its template and the close button on each
 * generated tab raise public events, and keeps its two scroll repeat buttons visible.
 * OnApplyTemplate wires the add button and then calls GetButtons, which reads the base control's
 * non-public button fields by reflection. GetContainerForItemOverride hooks each new tab's close
 * click to TabItemOnCloseButtonClick.
 */
namespace Styling.Base.Controls
{
  using System;
  using System.Reflection;
  using System.Windows;
  using System.Windows.Controls.Primitives;

  using Styling.Base.Controls;


  using C1.WPF;

  public class ExtendedC1TabControl : C1TabControl
  {
    private RepeatButton myBackwardButton;
    private RepeatButton myForwardButton;



    public event Action<object, RoutedEventArgs> AddButtonClick;
    public event Action<object, RoutedEventArgs> TabItemOnCloseButtonClick;



    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();

      // The template part is optional: a template without a ToggleButton named AddButton leaves
      // AddButtonClick never raised.
      ToggleButton addButton = GetTemplateChild("AddButton") as ToggleButton;
      if(addButton != null) {
        addButton.Click += OnAddButtonClick;
      }

      GetButtons();
    }

    protected override DependencyObject GetContainerForItemOverride()
    {
      ExtendedC1TabItem tab = new ExtendedC1TabItem();
      tab.CloseButtonClick += OnTabItemOnCloseButtonClick;
      return tab;
    }

    /// <summary>
    /// It is static so one handler serves both buttons. Whenever either button's visibility
    /// changes, it is set straight back to Visible, which overrides any hiding by the base control.
    /// </summary>
    private static void ForwardButtonOnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
    {
      RepeatButton forwardButton = sender as RepeatButton;

      if(forwardButton != null) {
        forwardButton.Visibility = Visibility.Visible;
      }
    }

    private void GetButtons()
    {
      // The private fields are looked up by name. If a field is missing or its value is not a
      // RepeatButton, the matching button field stays null and that button is skipped.
      var field = this.GetType().GetField("_elementPreviousButton", BindingFlags.NonPublic | BindingFlags.Instance);
      if(field != null) {
        this.myForwardButton = field.GetValue(this) as RepeatButton;
        if(this.myForwardButton != null) {
          this.myForwardButton.Visibility = Visibility.Visible;
          this.myForwardButton.IsVisibleChanged += ForwardButtonOnIsVisibleChanged;
        }
      }

      field = this.GetType().GetField("_elementNextButton", BindingFlags.NonPublic | BindingFlags.Instance);
      if(field != null) {
        this.myBackwardButton = field.GetValue(this) as RepeatButton;
        if(this.myBackwardButton != null) {
          this.myBackwardButton.Visibility = Visibility.Visible;
          this.myBackwardButton.IsVisibleChanged += ForwardButtonOnIsVisibleChanged;
        }
      }

    }



    protected virtual void OnAddButtonClick(object arg1, RoutedEventArgs arg2)
    {
      Action<object, RoutedEventArgs> handler = this.AddButtonClick;
      if(handler != null) {
        handler(arg1, arg2);
      }
    }

    /// <summary>
    /// The sender and args pass through unchanged, so subscribers get the close button as sender,
    /// not the tab item.
    /// </summary>
    private void OnTabItemOnCloseButtonClick(object o, RoutedEventArgs routedEventArgs)
    {
      Action<object, RoutedEventArgs> handler = this.TabItemOnCloseButtonClick;
      if(handler != null) {
        handler(o, routedEventArgs);
      }
    }
  }
}
