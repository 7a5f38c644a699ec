using System;

namespace MeldaRo.Gui.Interfaces
{
    /// <summary>
    ///   Marks a property that the property view shows: with which control, at which place in its category, with which
    ///   limits and unit. The "…Binding" members name a property of the same view model that the control binds to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class DisplayTypeAttribute : Attribute
    {
        public DisplayTypeAttribute(bool alwaysDisplayName = false)
        {
            AlwaysDisplayName = alwaysDisplayName;
            Editable = true;
        }

        public DisplayTypeAttribute(DisplayTypes displayType, int displayIndex = 0, string displayUnit = "", string resourceName = "", bool editable = true, string toolTipProvider = null)
        {
            DisplayType = displayType;
            DisplayIndex = displayIndex;
            DisplayUnit = displayUnit;
            ResourceName = resourceName;
            Editable = editable;
            ToolTipProvider = toolTipProvider;
        }

        public DisplayTypeAttribute(DisplayTypes displayType, object minValue, object maxValue, object ticks)
            : this(displayType)
        {
            MinValue = minValue;
            MaxValue = maxValue;
            Ticks = ticks;
        }

        public DisplayTypeAttribute(DisplayTypes displayType, int displayIndex, object minValue, object maxValue, object ticks, string displayUnit = "", string resourceName = "", bool editable = true, bool canBeDeactivated = false, string toolTipProvider = null)
            : this(displayType, displayIndex, displayUnit, resourceName, editable, toolTipProvider)
        {
            MinValue = minValue;
            MaxValue = maxValue;
            Ticks = ticks;
            CanBeDeactivated = canBeDeactivated;
        }

        public DisplayTypes DisplayType { get; set; }

        public int DisplayIndex { get; set; }

        public bool AlwaysDisplayName { get; }

        public string DisplayUnit { get; set; }

        public string DisplayUnitBinding { get; set; }

        public string Unit { get => DisplayUnit; set => DisplayUnit = value; }

        public string ResourceName { get; set; }

        public bool Editable { get; set; }

        public bool Locked { get => !Editable; set => Editable = !value; }

        public string ToolTipProvider { get; set; }

        public object MinValue { get; set; }

        public object MaxValue { get; set; }

        public object Ticks { get; set; }

        public object StdValue { get; set; }

        public string MinValueBinding { get; set; }

        public string MaxValueBinding { get; set; }

        public string TicksBinding { get; set; }

        public bool CanBeDeactivated { get; set; }

        public string VisibleBinding { get; set; }

        public string EnabledBinding { get; set; }

        public string StringListBinding { get; set; }

        public bool HitTest { get; set; } = true;

        public string HitTestBinding { get; set; }

        public string CommandName { get; set; }

        public string CommandPath { get; set; }

        public object CommandParameter { get; set; }

        public string CommandParameterBinding { get; set; }

        public Type Converter { get; set; }

        public bool IsComboAxis { get; set; }

        public int SortIndex { get => DisplayIndex; set => DisplayIndex = value; }

        public int Order { get => DisplayIndex; set => DisplayIndex = value; }

        public int Position { get => DisplayIndex; set => DisplayIndex = value; }

        public string Group { get; set; }
    }
}
