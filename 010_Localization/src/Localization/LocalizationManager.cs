/*
 * Keeps one LocalizationService per assembly in a static cache and exposes the culture used for
 * lookups. The Service property keys the cache by the calling assembly's full name, while
 * GetService keys it by the simple name, so one assembly reached both ways gets two separate
 * entries. Culture reads the current thread's UI culture, and setting it changes only the current
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using MeldaRo.Tools.Safe;

namespace MeldaRo.Localization {
    public static class LocalizationManager {
        /// <summary>
        /// The static constructor turns each code into a CultureInfo, keeping this order.
        /// </summary>
        private static readonly string[] SupportedLanguages = {"de", "en", "es", "it", "fr", "pl", "cs", "tr", "zh"};
        public static CultureInfo Culture {
            get { return Thread.CurrentThread.CurrentUICulture; }
            // Both cultures are set so that number and date formatting match the language used for
            // resource lookup.
            set {
                Thread.CurrentThread.CurrentUICulture = value;
                Thread.CurrentThread.CurrentCulture = value;
            }
        }

        private static readonly Dictionary<string, LocalizationService> ServiceDictionary = new Dictionary<string, LocalizationService>();

        public static LocalizationService Service {
            get {
                // Resolves the assembly whose code read this property, so each library gets a
                // service bound to its own resources.
                Assembly assembly = Assembly.GetCallingAssembly();
                if ( !ServiceDictionary.ContainsKey( assembly.FullName ) ) {
                    ServiceDictionary[assembly.FullName] = new LocalizationService( assembly );
                }
                return ServiceDictionary[assembly.FullName];
            }
        }

        public static LocalizationService GetService( string assemblyName ) {
            if ( !ServiceDictionary.ContainsKey( assemblyName ) ) {
                // Matches by simple name among assemblies already loaded into the domain, taking
                // the first match. An assembly that is not loaded yet causes the exception below.
                Assembly assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault( currentassembly => assemblyName == currentassembly.GetName().Name );
                if ( assembly != null ) {
                    ServiceDictionary[assemblyName] = new LocalizationService( assembly );
                }
                else {
                    throw new MeldaRoException( "Assembly [{0}] not found!", assemblyName );
                }
            }
            return ServiceDictionary[assemblyName];
        }

        static LocalizationManager()
        {
            SupportedCultures = new List<CultureInfo>();
            foreach (var lang in SupportedLanguages)
            {
                SupportedCultures.Add(new CultureInfo(lang));
            }
        }

        public static List<CultureInfo> SupportedCultures { get; }
    }
}
