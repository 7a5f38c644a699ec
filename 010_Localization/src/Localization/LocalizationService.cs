/*
 * Wraps a ResourceManager for one assembly and prefixes every requested key with a name fragment
 * derived from the assembly name.
 */
using System.Globalization;
using System.Reflection;
using System.Resources;
using MeldaRo.Tools.Safe;
using System.Linq;

namespace MeldaRo.Localization {
    public sealed class LocalizationService {
        private readonly string myPrefix;
        private readonly ResourceManager myResourceManager;

        internal LocalizationService( Assembly assembly ) {
            string assemblyName = assembly.FullName.Split(',').First();
            int prefixIndex = 0;
            // Scans backwards for the last uppercase letter. For example, "MeldaRo.Localization"
            // has its last capital 'L' at index 8, so the prefix is "Localization". With no
            // uppercase letter, the index stays 0 and the whole name is used.
            for( int index = assemblyName.Length - 1; index >= 0; index-- ) {
                if ( char.IsUpper( assemblyName[index] ) ) {
                    prefixIndex = index;
                    break;
                }
            }
            myPrefix = assemblyName.Substring( prefixIndex );
            // For "MeldaRo.Localization", this yields
            // "MeldaRo.MeldaRo.Localization.Resources.Resource".
            string resourceBaseName = string.Format( "MeldaRo.{0}.Resources.Resource", assemblyName );
            myResourceManager = new ResourceManager( resourceBaseName, assembly );
        }

        public string GetString( string name ) {
            return GetStringForCulture( name, LocalizationManager.Culture );
        }

        public string GetStringForCulture( string name, CultureInfo cultureInfo ) {
            // For example, "Title" becomes the key "LocalizationTitle". ResourceManager returns
            // null when no resource matches.
            return myResourceManager.GetString( myPrefix + name, cultureInfo );
        }
    }
}
