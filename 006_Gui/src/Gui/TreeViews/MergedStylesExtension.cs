using System;
using System.Windows;
using System.Windows.Markup;

namespace MeldaRo.Gui.TreeViews
{
    /// <summary>
    /// A style based on <see cref="BasedOn"/> with the setters, triggers and resources of <see cref="MergeStyle"/> added.
    /// </summary>
    [MarkupExtensionReturnType(typeof(Style))]
    public sealed class MergedStylesExtension : MarkupExtension
    {
        public Style BasedOn { get; set; }

        public Style MergeStyle { get; set; }

        public Style ProvideValue()
        {
            if (MergeStyle == null)
            {
                return BasedOn;
            }

            var style = new Style(BasedOn.TargetType, BasedOn);
            Merge(style, MergeStyle);
            return style;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue();
        }

        private static void Merge(Style style, Style mergeStyle)
        {
            if (mergeStyle.BasedOn != null)
            {
                Merge(style, mergeStyle.BasedOn);
            }

            foreach (var setter in mergeStyle.Setters)
            {
                style.Setters.Add(setter);
            }

            foreach (var trigger in mergeStyle.Triggers)
            {
                style.Triggers.Add(trigger);
            }

            foreach (var key in mergeStyle.Resources.Keys)
            {
                style.Resources[key] = mergeStyle.Resources[key];
            }
        }
    }
}
