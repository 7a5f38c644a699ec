/*
 * Integer counterpart of the decimal box: edits an int Value bounded by Minimum and Maximum, shows
 * it in PART_Input followed by an optional Unit suffix, and opens PART_Flyout while keyboard focus
 * is inside. Each text change is parsed, with Unit stripped, straight into Value, and each Value
 * change writes the text back, so the box and Value follow each other. internalIsLoaded gates
 * those write-backs and range checks until OnLoaded has rewritten the text once. Wheel steps and
 * focus loss go through CoerceValueProperty, which clamps and adjusts toward StepSize multiples
 * counted from Minimum, and UpdateError publishes RangeError.
 */
using System;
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
  public class NumericBoxControl : Control
  {
    /// <summary>
    /// Group name for the designer's property grid, shared by every Category attribute below.
    /// </summary>
    private const string PROPERTY_CATEGORY = "Customer NumericBoxControl Properties";

    public static readonly DependencyProperty ValueProperty;
    public static readonly DependencyProperty MinimumProperty;
    public static readonly DependencyProperty MaximumProperty;
    public static readonly DependencyProperty UnitProperty;
    public static readonly DependencyProperty StepSizeProperty;
    public static readonly DependencyProperty CanBeInvalidatedProperty;
    public static readonly DependencyProperty RangeErrorProperty;
    public static readonly DependencyProperty FlyoutPositionProperty;
    public static readonly DependencyProperty ShouldFlyoutOpenProperty;
    /// <summary>
    /// DisplaySteps can be written only through this key; the public DisplayStepsProperty is read
    /// from it after registration.
    /// </summary>
    public static readonly DependencyPropertyKey DisplayStepsPropertyKey;
    public static readonly DependencyProperty DisplayMaximumProperty;
    public static readonly DependencyProperty DisplayStepsProperty;

    /// <summary>
    /// Set from UpdateInputValue's result in OnLoaded, so it turns true only when that first call
    /// actually rewrites the text. While it is false, OnValueChanged and OnRangeChanged return at
    /// once.
    /// </summary>
    private bool internalIsLoaded;
    private TextBox partInput;
    private Flyout flyout;

    public NumericBoxControl()
    {
      Loaded += OnLoaded;
      DataContextChanged += OnDataContextChanged;
    }

    private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
    {
      // Pushes the control's current Value to the binding source when the data context changes; an
      // unbound Value is skipped.
      var bindingExpression = BindingOperations.GetBindingExpression(this, ValueProperty);
      if (bindingExpression != null)
      {
        bindingExpression.UpdateSource();
      }
    }

    static NumericBoxControl()
    {
      // Value, Minimum and Maximum default to 0, 0 and 100, and StepSize to 1, which turns the
      // step test in UpdateError off.
      ValueProperty = DependencyProperty.Register("Value", typeof(int), typeof(NumericBoxControl),
          new FrameworkPropertyMetadata(0, OnValueChanged));
      MinimumProperty = DependencyProperty.Register("Minimum", typeof(int), typeof(NumericBoxControl),
          new FrameworkPropertyMetadata(0, OnRangeChanged));
      MaximumProperty = DependencyProperty.Register("Maximum", typeof(int), typeof(NumericBoxControl),
          new FrameworkPropertyMetadata(100, OnRangeChanged));
      // Unit defaults to an empty string, so no suffix is shown or stripped.
      UnitProperty = DependencyProperty.Register("Unit", typeof(string), typeof(NumericBoxControl),
          new FrameworkPropertyMetadata(string.Empty));
      StepSizeProperty = DependencyProperty.Register("StepSize", typeof(int), typeof(NumericBoxControl),
          new FrameworkPropertyMetadata(1, OnStepSizeChanged));
      CanBeInvalidatedProperty = DependencyProperty.Register("CanBeInvalidated", typeof(bool), typeof(NumericBoxControl),
          new FrameworkPropertyMetadata());
      RangeErrorProperty = DependencyProperty.Register("RangeError", typeof(RangeError), typeof(NumericBoxControl),
          new FrameworkPropertyMetadata(RangeError.None));
      FlyoutPositionProperty = DependencyProperty.Register("FlyoutPosition", typeof(FlyoutPosition), typeof(NumericBoxControl),
          new FrameworkPropertyMetadata(FlyoutPosition.Top));
      ShouldFlyoutOpenProperty = DependencyProperty.Register("ShouldFlyoutOpen", typeof(bool), typeof(NumericBoxControl),
          new FrameworkPropertyMetadata(false));

      DisplayStepsPropertyKey = DependencyProperty.RegisterReadOnly("DisplaySteps", typeof(bool), typeof(NumericBoxControl),
          new FrameworkPropertyMetadata(false));
      // The callback fires on any change of DisplayMaximum, true or false.
      DisplayMaximumProperty = DependencyProperty.Register("DisplayMaximum", typeof(bool), typeof(NumericBoxControl),
          new FrameworkPropertyMetadata(true, OnDisplayMaximumPropertyChanged));

      DisplayStepsProperty = DisplayStepsPropertyKey.DependencyProperty;
      DefaultStyleKeyProperty.OverrideMetadata(typeof(NumericBoxControl),
          new FrameworkPropertyMetadata(typeof(NumericBoxControl)));
    }

    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();
      // A missing or mistyped part gives null; the PartInput setter moves the TextChanged handler
      // to the new box.
      PartInput = GetTemplateChild("PART_Input") as TextBox;
      PartFlyout = GetTemplateChild("PART_Flyout") as Flyout;
    }

    /// <summary>
    /// Mirrors focus into the flyout: open while focus is within, closed once it leaves. The early
    /// return skips reassigning an already open flyout. PartFlyout must exist, since it is used
    /// without a null check.
    /// </summary>
    protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
    {
      if(((bool)e.NewValue) && PartFlyout.IsOpen) return;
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
    /// Steps only while the inner box has focus. Math.Abs makes wheel up always increase Value,
    /// even with a negative StepSize. Marking the event handled stops the bubbling wheel event from
    /// being handled again by the box or its ancestors.
    /// </summary>
    protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
    {
      base.OnMouseWheel(e);

      if (PartInput == null) return;

      if (PartInput.IsFocused)
      {
        var tempValue = Value;

        if (e.Delta < 0)
        {
          tempValue -= Math.Abs(StepSize);
        }
        else
        {
          tempValue += Math.Abs(StepSize);
        }

        Value = CoerceValueProperty(tempValue);
        e.Handled = true;
      }
    }

    /// <summary>
    /// Coerces before refreshing the text, so the box ends up showing the adjusted number plus
    /// Unit.
    /// </summary>
    protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
    {
      Value = CoerceValueProperty(Value);
      UpdateInputValue();
      base.OnLostKeyboardFocus(e);
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
      // If the text already shows Value, UpdateInputValue returns false, so the flag stays false
      // and the next Loaded tries again.
      if (!internalIsLoaded)
      {
        internalIsLoaded = UpdateInputValue();
        UpdateError();
      }
    }

    private static void OnStepSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var numericBoxControl = d as NumericBoxControl;
      // DisplaySteps is true for any StepSize other than 1, e.g. 5 gives true.
      numericBoxControl.DisplaySteps = !Equals(Convert.ToInt32(e.NewValue), 1) ? true:false;
    }

    private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var numericBoxControl = d as NumericBoxControl;
      // Before loading, changes leave the text and RangeError untouched; OnLoaded brings both up
      // to date.
      if (!numericBoxControl.internalIsLoaded) return;
      numericBoxControl.UpdateInputValue();
      numericBoxControl.UpdateError();
    }

    private static void OnRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var numericBoxControl = d as NumericBoxControl;
      if (!numericBoxControl.internalIsLoaded) return;
      numericBoxControl.UpdateError();
    }

    private static void OnDisplayMaximumPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var numericBoxControl = d as NumericBoxControl;
      // Replaces Maximum with int.MaxValue on every change; once loaded, OnRangeChanged then
      // re-runs UpdateError.
      numericBoxControl.Maximum = int.MaxValue;
    }

    /// <summary>
    /// StepSize must be nonzero, since integer % by zero throws. Above Maximum, the result is the
    /// highest value on the grid counted from Minimum: range 0 to 100 with StepSize 3 gives 100 -
    /// 100 % 3 = 99. Below Minimum it gives Minimum, and a zero under CanBeInvalidated is returned
    /// unchanged.
    /// </summary>
    private int CoerceValueProperty(int value)
    {
      if (CanBeInvalidated && value == 0)
      {
        return value;
      }
      else if (value > Maximum)
      {
        return Maximum - (Maximum - Minimum) % StepSize;
      }
      else if (value < Minimum)
      {
        return Minimum;
      }
      else
      {
        // The remainder is measured on the Value property. On focus loss with Minimum 0, StepSize
        // 5 and Value 12, it is 2, giving 10.
        var remainder = (Value - Minimum) % StepSize;
        if (remainder != 0)
        {
          value -= remainder;
        }

        return value;
      }
    }

    /// <summary>
    /// Checks the range first and runs the step test only on an in-range Value. With Minimum 2 and
    /// StepSize 5, 12 passes and 10 is InvalidValue. A zero under CanBeInvalidated clears any
    /// result at the end.
    /// </summary>
    private void UpdateError()
    {
      if (Value > Maximum) RangeError = RangeError.Maximum;
      else if (Value < Minimum) RangeError = RangeError.Minimum;
      else RangeError = RangeError.None;

      if (StepSize != 1 && RangeError == RangeError.None)
      {
         if ((Value - Minimum) % StepSize != 0)
         {
            RangeError = RangeError.InvalidValue;
         }
      }

      if (CanBeInvalidated && Value == 0)
      {
        RangeError = RangeError.None;
      }
    }

    private bool IsTextEqualsCurrentValue()
    {
      int number;
      string inputText = PartInput.Text;

      // With a Unit, the text must end in it to count as equal; Replace then strips every
      // occurrence, e.g. Unit "mm" turns "12mm" into "12".
      if (!string.IsNullOrEmpty(Unit))
      {
        if (!inputText.EndsWith(Unit))
        {
          return false;
        }
        else
        {
          inputText = inputText.Replace(Unit, string.Empty);
        }
      }

      if (int.TryParse(inputText, out number))
      {
        if (number == Value) return true;
      }
      return false;
    }

    /// <summary>
    /// Returns true only after rewriting the text, the value OnLoaded relies on; matching text is
    /// left as typed.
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
        // Keeps the caret index from before the rewrite, so appending the Unit does not move the
        // caret.
        int caretIndex = PartInput.CaretIndex;
        PartInput.Text = Value + Unit;
        PartInput.CaretIndex = caretIndex;
        return true;
      }
    }

    /// <summary>
    /// Runs on every keystroke. Empty text or a lone minus sign is left alone so a negative number
    /// can be typed. Setting Value triggers OnValueChanged, whose UpdateInputValue finds "12mm"
    /// equal to 12 and does not rewrite, so no loop follows. If the user deletes the suffix, "12"
    /// gives Value 12 and the text is rewritten to "12mm". Text such as "1a" fails to parse and is
    /// reset to Value plus Unit in the invariant culture.
    /// </summary>
    private void PartInputTextChanged(object sender, TextChangedEventArgs e)
    {
      if (partInput == null) return;
      if (string.IsNullOrEmpty(PartInput.Text)) return;
      if (PartInput.Text.Equals("-")) return;

      var text = string.IsNullOrEmpty(Unit)
          ? PartInput.Text
          : PartInput.Text.Replace(Unit, string.Empty);

      int number;
      if (int.TryParse(text, out number))
      {
        Value = number;
      }
      else
      {
        PartInput.Text = Value.ToString(System.Globalization.CultureInfo.InvariantCulture) + Unit;
      }
    }

    protected TextBox PartInput
    {
      get
      {
        return partInput;
      }
      set
      {
        // Moves TextChanged from any previous box to the new one, so only the current template's
        // box drives Value.
        if (partInput != null)
        {
          partInput.TextChanged -= PartInputTextChanged;
        }

        partInput = value;

        if (partInput != null)
        {
          partInput.TextChanged += PartInputTextChanged;
          // Selects the whole text when the box gains focus, so typing replaces it.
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
    /// The wrappers only call GetValue and SetValue; bindings bypass them, so behaviour on change
    /// lives in the registered callbacks.
    /// </summary>
    [Description("Gets or sets the value.")]
    [Category(PROPERTY_CATEGORY)]
    public int Value
    {
      get { return (int)GetValue(ValueProperty); }
      set { SetValue(ValueProperty, value); }
    }

    [Description("Gets or sets the minimum.")]
    [Category(PROPERTY_CATEGORY)]
    public int Minimum
    {
      get { return (int)GetValue(MinimumProperty); }
      set { SetValue(MinimumProperty, value); }
    }

    /// <summary>
    /// Computed on each read, e.g. Minimum 5 and Unit "kg" give "5kg". It is not a dependency
    /// property, so it raises no change notification of its own.
    /// </summary>
    public string MinimumUnit
    {
      get { return Minimum + Unit; }
    }

    [Description("Gets or sets the maximum.")]
    [Category(PROPERTY_CATEGORY)]
    public int Maximum
    {
      get { return (int)GetValue(MaximumProperty); }
      set { SetValue(MaximumProperty, value); }
    }

    [Description("Gets or sets the unit.")]
    [Category(PROPERTY_CATEGORY)]
    public string Unit
    {
      get { return (string)GetValue(UnitProperty); }
      set { SetValue(UnitProperty, value); }
    }

    [Description("Gets or sets the step size.")]
    [Category(PROPERTY_CATEGORY)]
    public int StepSize
    {
      get { return (int)GetValue(StepSizeProperty); }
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
    /// UpdateError rewrites this once loaded, so a value set directly lasts only until the next
    /// Value or range change.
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
    /// Only OnStepSizeChanged writes this, through the private setter and the key.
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
  }
}
