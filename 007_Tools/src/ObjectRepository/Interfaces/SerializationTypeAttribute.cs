/*
 * Declares a marker attribute that carries no data and may be placed only on properties.
 */
namespace MeldaRo.ObjectRepository.Interfaces {
    using System;
    using MeldaRo.Tools.Safe;

    [AttributeUsage(AttributeTargets.Property)]
    [MeansImplicitUse(ImplicitUseTargetFlags.Itself)]
    public sealed class SerializationTypeAttribute : Attribute {}
}
