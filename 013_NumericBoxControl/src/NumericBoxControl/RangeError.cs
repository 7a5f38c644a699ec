namespace NumericBoxControl
{
  /// <summary>
  /// Tells whether and how the value of a numeric box lies outside its range.
  /// </summary>
  public enum RangeError
  {
    None,
    Minimum,
    Maximum,
    InvalidValue
  }
}
