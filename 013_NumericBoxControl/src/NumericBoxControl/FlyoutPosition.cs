namespace NumericBoxControl
{
  /// <summary>
  /// The vertical position of a numeric box's flyout.
  /// </summary>
  public enum FlyoutPosition
  {
    Top,
    Bottom
  }
}
