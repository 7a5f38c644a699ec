/*
 * A tab item whose template's ExtendedCloseButton click is re-raised as CloseButtonClick, which
 * the extended tab control subscribes to on each container it creates.
 */
namespace Styling.Base.Controls
{
  using System;
  using System.Windows;
  using System.Windows.Controls;

  using C1.WPF;

  public class ExtendedC1TabItem : C1TabItem
  {
    public event Action<object, RoutedEventArgs> CloseButtonClick;



    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();

      // Without this template part, CloseButtonClick never fires.
      Button closeButton = GetTemplateChild("ExtendedCloseButton") as Button;
      if(closeButton != null) {
        closeButton.Click += OnCloseButtonClick;
      }
    }

    protected virtual void OnCloseButtonClick(object arg1, RoutedEventArgs arg2)
    {
      Action<object, RoutedEventArgs> handler = this.CloseButtonClick;
      if(handler != null) {
        handler(arg1, arg2);
      }
    }
  }
}
