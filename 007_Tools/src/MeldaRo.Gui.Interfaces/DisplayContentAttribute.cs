using System;

namespace MeldaRo.Gui.Interfaces
{
    /// <summary>
    ///   Marks a property whose value is an object of its own with displayed properties: they are shown in this
    ///   category, while <see cref="VisibleBinding"/> (a bool property of that object) is true.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class DisplayContentAttribute : DisplayCategoryAttribute
    {
        public DisplayContentAttribute(Categories category, int displayNumber = 0)
            : base(category, displayNumber)
        {
        }

        public string VisibleBinding { get; set; }
    }
}
