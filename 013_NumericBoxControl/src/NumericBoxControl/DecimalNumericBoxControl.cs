/*
 * Hosts a text box for editing a double Value bounded by Minimum and Maximum, with a flyout that
 * is open while keyboard focus is anywhere inside the control. Text typed into PART_Input reaches
 * Value only when the box loses focus, and the mouse wheel steps Value while the box itself is
 * focused. Wheel steps and focus loss on the control pass the value through CoerceValueProperty,
 * which clamps to the range and rounds to DecimalPlaces. Each change of Value, Minimum or Maximum
 * re-runs UpdateError, which publishes RangeError for the template to show. OnApplyTemplate must
 * run before the focus and wheel overrides can reach the parts.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.ComponentModel;
using DORTELIN.Flyout;

namespace NumericBoxControl
{
  [TemplatePart(Name = "PART_Input", Type = typeof(TextBox))]
  [TemplatePart(Name = "PART_Flyout", Type = typeof(Flyout))]
  public class DecimalNumericBoxControl : Control
  {
    /// <summary>
    /// Group name passed to every Category attribute below, so the designer's property grid lists
    /// these properties together.
    /// </summary>
    private const string PROPERTY_CATEGORY = "Customer DecimalNumericBoxControl Properties";

    public static readonly DependencyProperty ValueProperty;
    public static readonly DependencyProperty MinimumProperty;
    public static readonly DependencyProperty MaximumProperty;
    public static readonly DependencyProperty StepSizeProperty;
    public static readonly DependencyProperty DecimalPlacesProperty;
    public static readonly DependencyProperty CanBeInvalidatedProperty;
    public static readonly DependencyProperty RangeErrorProperty;
    public static readonly DependencyProperty FlyoutPositionProperty;
    public static readonly DependencyProperty ShouldFlyoutOpenProperty;
    /// <summary>
    /// DisplaySteps can be written only through this key, which the private setter uses;
    /// DisplayStepsProperty is taken from the key in the static constructor, after the key is
    /// registered.
    /// </summary>
    public static readonly DependencyPropertyKey DisplayStepsPropertyKey;
    public static readonly DependencyProperty DisplayMaximumProperty;
    public static readonly DependencyProperty DisplayStepsProperty;

    /// <summary>
    /// Template parts found in OnApplyTemplate; they stay null before that or when the template
    /// lacks them.
    /// </summary>
    private TextBox partInput;
    private Flyout flyout;

    public DecimalNumericBoxControl()
    {
      DataContextChanged += OnDataContextChanged;
    }

    private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
    {
      // When Value is bound, pushes the control's current Value to the binding source after the
      // data context changes; with no binding there is nothing to push.
      var bindingExpression = BindingOperations.GetBindingExpression(this, ValueProperty);
      if (bindingExpression != null)
      {
        bindingExpression.UpdateSource();
      }
    }

    static DecimalNumericBoxControl()
    {
      // Value defaults to 0 and Minimum and Maximum to 0 and 100, so a new control starts in
      // range; all three callbacks re-run UpdateError.
      ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(DecimalNumericBoxControl),
          new FrameworkPropertyMetadata((double)0, OnValueChanged));
      MinimumProperty = DependencyProperty.Register("Minimum", typeof(double), typeof(DecimalNumericBoxControl),
          new FrameworkPropertyMetadata((double)0, OnRangeChanged));
      MaximumProperty = DependencyProperty.Register("Maximum", typeof(double), typeof(DecimalNumericBoxControl),
          new FrameworkPropertyMetadata((double)100, OnRangeChanged));
      StepSizeProperty = DependencyProperty.Register("StepSize", typeof(double), typeof(DecimalNumericBoxControl),
          new FrameworkPropertyMetadata((double)1, OnStepSizeChanged));
      // DecimalPlaces has no change callback, so changing it neither re-rounds nor re-validates
      // the current Value until the next coercion.
      DecimalPlacesProperty = DependencyProperty.Register("DecimalPlaces", typeof(int), typeof(DecimalNumericBoxControl),
          new FrameworkPropertyMetadata((int)1));
      // Empty metadata leaves CanBeInvalidated at the bool default, false.
      CanBeInvalidatedProperty = DependencyProperty.Register("CanBeInvalidated", typeof(bool), typeof(DecimalNumericBoxControl),
          new FrameworkPropertyMetadata());
      RangeErrorProperty = DependencyProperty.Register("RangeError", typeof(RangeError), typeof(DecimalNumericBoxControl),
          new FrameworkPropertyMetadata(RangeError.None));
      FlyoutPositionProperty = DependencyProperty.Register("FlyoutPosition", typeof(FlyoutPosition), typeof(DecimalNumericBoxControl),
          new FrameworkPropertyMetadata(FlyoutPosition.Top));
      ShouldFlyoutOpenProperty = DependencyProperty.Register("ShouldFlyoutOpen", typeof(bool), typeof(DecimalNumericBoxControl),
          new FrameworkPropertyMetadata(false));

      DisplayStepsPropertyKey = DependencyProperty.RegisterReadOnly("DisplaySteps", typeof(bool), typeof(DecimalNumericBoxControl),
          new FrameworkPropertyMetadata(false));
      // The callback fires on any change of DisplayMaximum, whichever way it goes.
      DisplayMaximumProperty = DependencyProperty.Register("DisplayMaximum", typeof(bool), typeof(DecimalNumericBoxControl),
          new FrameworkPropertyMetadata(true, OnDisplayMaximumPropertyChanged));

      DisplayStepsProperty = DisplayStepsPropertyKey.DependencyProperty;
      // Points the default style key at this type so a theme style keyed on it supplies the
      // template.
      DefaultStyleKeyProperty.OverrideMetadata(typeof(DecimalNumericBoxControl),
          new FrameworkPropertyMetadata(typeof(DecimalNumericBoxControl)));
    }

    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();
      // The as casts yield null for a missing or mistyped part; the PartInput setter moves the
      // text box handlers from any previous box to the new one.
      PartInput = GetTemplateChild("PART_Input") as TextBox;
      PartFlyout = GetTemplateChild("PART_Flyout") as Flyout;
    }

    /// <summary>
    /// Opens the flyout when focus enters the control or a descendant and closes it when focus
    /// leaves; the early return avoids reassigning IsOpen when it is already open. PartFlyout is
    /// dereferenced unchecked, so the template must supply it.
    /// </summary>
    protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
    {
      if (((bool)e.NewValue) && PartFlyout.IsOpen) return;
      if ((bool)e.NewValue && !PartFlyout.IsOpen)
      {
        PartFlyout.IsOpen = true;
      }
      else if (!(bool)e.NewValue && PartFlyout.IsOpen)
      {
        PartFlyout.IsOpen = false;
      }
    }

    /// <summary>
    /// Acts only while the inner text box holds focus. The step is StepSize rounded to two places,
    /// so a StepSize of 0.333 moves by 0.33; the result is then coerced, e.g. Value 99.8, StepSize
    /// 0.5, Maximum 100: wheel up gives 100.3, clamped to 100. Marking the event handled stops the
    /// matching bubbling wheel event from being handled by the box or its ancestors.
    /// </summary>
    protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
    {
      base.OnMouseWheel(e);

      if (PartInput == null) return;

      if (PartInput.IsFocused)
      {
        double tempValue = this.Value;

        if (e.Delta < 0)
        {
          tempValue -= Math.Round(StepSize,2);
        }
        else
        {
          tempValue += Math.Round(StepSize,2);
        }

        Value = CoerceValueProperty(tempValue);
        e.Handled = true;
      }
    }

    /// <summary>
    /// Clamps and rounds Value before refreshing the text, so the box shows the coerced number
    /// rather than what was typed.
    /// </summary>
    protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
    {
      Value = CoerceValueProperty(Value);
      UpdateInputValue();
      base.OnLostKeyboardFocus(e);
    }

    private static void OnStepSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var DecimalNumericBoxControl = d as DecimalNumericBoxControl;
      // DisplaySteps is true whenever StepSize is not exactly 1, e.g. 0.5 gives true and 1.0 gives
      // false.
      DecimalNumericBoxControl.DisplaySteps = !Equals(Convert.ToDouble(e.NewValue), (double)1) ? true : false;
    }

    private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var DecimalNumericBoxControl = d as DecimalNumericBoxControl;
      DecimalNumericBoxControl.UpdateError();
    }

    private static void OnRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var DecimalNumericBoxControl = d as DecimalNumericBoxControl;
      DecimalNumericBoxControl.UpdateError();
    }

    private static void OnDisplayMaximumPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var DecimalNumericBoxControl = d as DecimalNumericBoxControl;
      // Replaces Maximum with double.MaxValue, which in turn re-runs UpdateError through
      // OnRangeChanged.
      DecimalNumericBoxControl.Maximum = double.MaxValue;
    }

    /// <summary>
    /// The checks run in a fixed order: the zero exemption, then Maximum, then Minimum, then
    /// rounding. With range 0 to 100 and DecimalPlaces 1, 105 gives 100, -3 gives 0 and 12.34 gives
    /// 12.3. With CanBeInvalidated, 0 is returned even when Minimum is 5. No snapping to StepSize
    /// happens here.
    /// </summary>
    private double CoerceValueProperty(double value)
    {
      if (CanBeInvalidated && value == 0)
      {
        return value;
      }
      else if (value > Maximum)
      {
        return Maximum;
      }
      else if (value < Minimum)
      {
        return Minimum;
      }
      else if(Math.Round(value,DecimalPlaces) != value)
      {
        return Math.Round(value,DecimalPlaces);
      }
      else return value;
    }

    /// <summary>
    /// Without an argument it checks the current Value. The range result comes first, and the step
    /// test runs only when that result is None.
    /// </summary>
    private void UpdateError(double? value = null)
    {
      if (!value.HasValue)
      {
        value = Value;
      }

      if (value > Maximum)
      {
        RangeError = RangeError.Maximum;
      }
      else if (value < Minimum)
      {
        RangeError = RangeError.Minimum;
      }
      else RangeError = RangeError.None;

      if (StepSize != 0 && RangeError == RangeError.None)
      {
        // Dividing by StepSize and rounding the quotient to five places absorbs binary error. With
        // StepSize 0.1, 0.3 gives 2.9999999999999996, which rounds to 3 and passes, while 0.35
        // gives 3.5 and is InvalidValue. Steps count from zero, not from Minimum.
        if(Math.Round( (double)value/ StepSize,5) % 1 != 0)
        {
          RangeError = RangeError.InvalidValue;
        }
      }
      // Applied last, so a zero under CanBeInvalidated clears any error set above, including one
      // from being below Minimum.
      if (CanBeInvalidated && value == 0)
      {
        RangeError = RangeError.None;
      }
    }

    private bool IsTextEqualsCurrentValue()
    {
      double number;
      // Parses with the current UI culture; text that does not parse, or parses to another number,
      // counts as not equal. Callers must make sure PartInput is not null.
      if (double.TryParse(PartInput.Text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentUICulture, out number))
      {
        if (number == Value) return true;
      }
      return false;
    }

    /// <summary>
    /// Returns true only when it rewrote the text; matching text is left alone, so the caret and
    /// the user's formatting stay as they are.
    /// </summary>
    private bool UpdateInputValue()
    {
      if (PartInput == null) return false;
      else if (IsTextEqualsCurrentValue())
      {
        return false;
      }
      else
      {
        // Takes the caret index before assigning Text and puts it back afterwards.
        int caretIndex = PartInput.CaretIndex;
        PartInput.Text = Value.ToString();
        PartInput.CaretIndex = caretIndex;
        return true;
      }
    }

    /// <summary>
    /// Empty text or a lone minus sign leaves both Value and the text as they are. A parsed number
    /// is stored without coercion, so OnValueChanged can flag an out-of-range entry through
    /// RangeError. Unparsable text is replaced by Value in the invariant culture.
    /// </summary>
    private void PartInputLostFocus(object sender, RoutedEventArgs e)
    {
      if (partInput == null) return;
      if (string.IsNullOrEmpty(PartInput.Text)) return;
      if (PartInput.Text.Equals("-")) return;

      double number;
      if (double.TryParse(PartInput.Text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentUICulture, out number))
      {
        Value = number;
      }
      else
      {
        PartInput.Text = Value.ToString(System.Globalization.CultureInfo.InvariantCulture); ;
      }
    }

    private void PartInputTextChanged(object sender, TextChangedEventArgs e)
    {
      // Selects from the caret onward, using the length of the first line as the selection length;
      // with the caret at 0, the whole first line is selected.
      partInput.Select(partInput.CaretIndex, partInput.GetLineLength(0));
    }

    protected TextBox PartInput
    {
      get
      {
        return partInput;
      }
      set
      {
        // Detaches the handlers from the previous box before attaching them to the new one, so a
        // re-templated control does not react to a discarded box.
        if (partInput != null)
        {
          partInput.LostFocus -= PartInputLostFocus;
          partInput.TextChanged -= PartInputTextChanged;
        }

        partInput = value;

        if (partInput != null)
        {
          partInput.LostFocus += PartInputLostFocus;
          partInput.TextChanged += PartInputTextChanged;
          // Selects all the text whenever the box gains focus, so typing replaces the whole
          // number.
          partInput.GotFocus += (sender, args) => partInput.SelectAll();
        }
      }
    }

    public Flyout PartFlyout
    {
      get
      {
        return flyout;
      }
      set
      {
        flyout = value;
      }
    }

    /// <summary>
    /// The CLR wrappers only call GetValue and SetValue. Bindings and styles bypass them, so logic
    /// belongs in the registered callbacks.
    /// </summary>
    [Description("Gets or sets the value.")]
    [Category(PROPERTY_CATEGORY)]
    public double Value
    {
      get { return (double)GetValue(ValueProperty); }
      set { SetValue(ValueProperty, value); }
    }

    [Description("Gets or sets the minimum.")]
    [Category(PROPERTY_CATEGORY)]
    public double Minimum
    {
      get { return (double)GetValue(MinimumProperty); }
      set { SetValue(MinimumProperty, value); }
    }

    [Description("Gets or sets the maximum.")]
    [Category(PROPERTY_CATEGORY)]
    public double Maximum
    {
      get { return (double)GetValue(MaximumProperty); }
      set { SetValue(MaximumProperty, value); }
    }

    [Description("Gets or sets the step size.")]
    [Category(PROPERTY_CATEGORY)]
    public double StepSize
    {
      get { return (double)GetValue(StepSizeProperty); }
      set { SetValue(StepSizeProperty, value); }
    }

    [Description("Gets or sets the if the invalid state is possible.")]
    [Category(PROPERTY_CATEGORY)]
    public Boolean CanBeInvalidated
    {
      get { return (Boolean)GetValue(CanBeInvalidatedProperty); }
      set { SetValue(CanBeInvalidatedProperty, value); }
    }

    /// <summary>
    /// UpdateError rewrites this on every change of Value, Minimum or Maximum, so a value set
    /// directly lasts only until the next such change.
    /// </summary>
    [Description("Gets or sets the range error.")]
    [Category(PROPERTY_CATEGORY)]
    public RangeError RangeError
    {
      get { return (RangeError)GetValue(RangeErrorProperty); }
      set { SetValue(RangeErrorProperty, value); }
    }

    [Description("Gets or sets the vertical position of the flyout.")]
    [Category(PROPERTY_CATEGORY)]
    public FlyoutPosition FlyoutPosition
    {
      get { return (FlyoutPosition)GetValue(FlyoutPositionProperty); }
      set { SetValue(FlyoutPositionProperty, value); }
    }

    [Description("Gets or sets the ShouldFlyoutOpenProperty.")]
    [Category(PROPERTY_CATEGORY)]
    public Boolean ShouldFlyoutOpen
    {
      get { return (Boolean)GetValue(ShouldFlyoutOpenProperty); }
      set { SetValue(ShouldFlyoutOpenProperty, value); }
    }

    /// <summary>
    /// Only OnStepSizeChanged writes this; its false default matches the default StepSize of 1.
    /// </summary>
    [Description("Gets or sets the DisplaySteps Property.")]
    [Category(PROPERTY_CATEGORY)]
    public bool DisplaySteps
    {
      get { return (bool)GetValue(DisplayStepsProperty); }
      private set { SetValue(DisplayStepsPropertyKey, value); }
    }

    [Description("Gets or sets the DisplayMaximum Property.")]
    [Category(PROPERTY_CATEGORY)]
    public bool DisplayMaximum
    {
      get { return (bool)GetValue(DisplayMaximumProperty); }
      set { SetValue(DisplayMaximumProperty, value); }
    }

    /// <summary>
    /// Used only as the digits argument of Math.Round in CoerceValueProperty, which throws when
    /// digits is below 0 or above 15.
    /// </summary>
    [Description("Gets or sets the DecimalPlaces Property.")]
    [Category(PROPERTY_CATEGORY)]
    public int DecimalPlaces
    {
      get { return (int)GetValue(DecimalPlacesProperty); }
      set { SetValue(DecimalPlacesProperty, value); }
    }
  }
}
