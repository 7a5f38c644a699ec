using System;

namespace MeldaRo.Tools.Safe
{
    /// <summary>
    /// Code annotations for the static analysis: they carry no behaviour at run time.
    /// </summary>
    [Flags]
    public enum ImplicitUseTargetFlags
    {
        Itself = 1,
        Members = 2,
        WithMembers = Itself | Members
    }

    /// <summary>The marked symbol is used implicitly (reflection, XAML, serialization).</summary>
    public sealed class UsedImplicitlyAttribute : Attribute
    {
    }

    /// <summary>The value of the marked element can never be null.</summary>
    public sealed class NotNullAttribute : Attribute
    {
    }

    /// <summary>The value of the marked element could be null.</summary>
    public sealed class CanBeNullAttribute : Attribute
    {
    }

    /// <summary>The items of the marked collection can never be null.</summary>
    public sealed class ItemNotNullAttribute : Attribute
    {
    }

    /// <summary>The marked method raises INotifyPropertyChanged.PropertyChanged.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
    {
    }

    /// <summary>A symbol marked with the marked attribute is used implicitly.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class MeansImplicitUseAttribute : Attribute
    {
        public MeansImplicitUseAttribute(ImplicitUseTargetFlags targetFlags)
        {
            TargetFlags = targetFlags;
        }

        public ImplicitUseTargetFlags TargetFlags { get; }
    }
}
