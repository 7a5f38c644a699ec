using System;
using System.Windows;
using System.Windows.Media;
using MeldaRo.ProjectConfiguration.HardwareConfiguration.LedViewModels;

namespace MeldaRo.Gui.UserControls.Hardware
{
    /// <summary>
    /// One LED of a module as the controller reports it while connected: lit in the color of its <see cref="LedState"/>,
    /// or dark. The state changes on the LED timer's thread, so the LED is drawn anew on the dispatcher.
    /// </summary>
    public sealed class LedControl : FrameworkElement
    {
        public static readonly DependencyProperty LedProperty = DependencyProperty.Register(
            "Led", typeof(LedState), typeof(LedControl), new PropertyMetadata(null, OnLedChanged));

        private static readonly Brush[] LitBrushes = { Brushes.LimeGreen, Brushes.Red, Brushes.Gold };

        public LedControl()
        {
            Width = 8;
            Height = 8;
            Margin = new Thickness(1);
        }

        public LedState Led
        {
            get { return (LedState)GetValue(LedProperty); }
            set { SetValue(LedProperty, value); }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            LedState led = Led;
            Brush fill = led != null && led.InternalState ? LitBrushes[(int)led.InternalColor] : Brushes.LightGray;
            drawingContext.DrawEllipse(fill, new Pen(Brushes.Gray, 0.5), new Point(ActualWidth / 2, ActualHeight / 2), ActualWidth / 2, ActualHeight / 2);
        }

        private static void OnLedChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var control = (LedControl)sender;
            if (e.OldValue != null)
            {
                ((LedState)e.OldValue).Changed -= control.OnLedStateChanged;
            }

            if (e.NewValue != null)
            {
                ((LedState)e.NewValue).Changed += control.OnLedStateChanged;
            }

            control.InvalidateVisual();
        }

        private void OnLedStateChanged(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(InvalidateVisual));
        }
    }
}
