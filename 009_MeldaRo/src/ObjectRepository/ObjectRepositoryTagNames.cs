using System;

namespace MeldaRo.ObjectRepository
{
    /// <summary>
    /// Tag names read from the repository description; the string values, not the constant names,
    /// are what gets matched.
    /// </summary>
    public static class ObjectRepositoryTagNames
    {
        public const string Addendum = "Addendum";
        public const string Class = "Class";
        public const string Element = "Element"; // Ein Element des Fabrik-Baums
        public const string Help = "Help"; // Name der Referenz-PDF
        public const string Icon = "Icon"; // Name des Icons in der ResourceStruktur
        public const string Id = "Id"; // Eindeutige Id aus der betscjhreibenden csv
        public const string LegacyId = "LegacyId"; // Vorherige Id, wenn nicht dieselbe wie Id 
        public const string IsCpu = "IsCpu"; // Anderer Modul Selection Mechanismus als bei anderen Modulen (aktuell CPUs)
        public const string Item = "Item"; // Von dieser Element-Kathegorie gibt es mehrere, deshalb auf diese Art hinzufügen
        public const string Name = "Name"; // Tagging-Name
        /// <summary>
        /// The value must keep this spelling to match the tag as written; correcting it alone stops
        /// matching.
        /// </summary>
        public const string ContructionLevel = "ContructionLevel"; // Trennt verschiedene Versionen nach Bauart
        public const string Namespace = "Namespace"; // (.NET) Namespace Angabe
        public const string Properties = "Properties"; // Mittels "/>" geschlossene Eigenschaften 
        public const string AdditionalHardwareData = "AdditionalHardwareData";
        public const string Capabilities = "Capabilities"; // Dienste
        public const string SupportedCpus = "SupportedCpus"; // Wird das Modul von welcher CPU unterstützt?
        public const string IsDefault = "IsDefault"; // Ist es das Standard-Modul?
        public const string VERSIONCODE = "VersionCode"; // Version
        public const string TYPEGROUP = "TypeGroup"; // Art des Elements
        /// <summary>
        /// Allowed values of the TypeGroup tag rather than tag names.
        /// </summary>
        public const string TYPEGROUP_CPU = "CPU";
        public const string TYPEGROUP_GATEWAY = "Gateway";
        public const string TYPEGROUP_IOMODULE = "IOModule";
        public const string TYPEGROUP_EXTENSIONMODULE = "ExtensionModule";
        public const string TYPENAME = "TypeName"; // Modulname
        /// <summary>
        /// Plural, so one entry may carry several part numbers.
        /// </summary>
        public const string PARTNUMBERS = "PartNumbers";
        public const string TYPEEXTENSIONS = "TypeExtensions"; // Variante
        public const string TYPECODE = "TypeCode"; // auf exsitierenden Modul-Typen beziehen sich neue Module (Bsp expension-module)
        public const string OPTIONCODE = "OptionCode"; // auf variante Phyiskalische Module
        public const string Needed = "Needed";// Zwingend notwendige Dienste
        /// <summary>
        /// Capabilities an item offers, the counterpart to Needed.
        /// </summary>
        public const string Supported = "Supported";
    }
}
