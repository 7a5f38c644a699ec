namespace MeldaRo.ReportGenerator.Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MeldaRo.ReportGenerator.Resources.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Application.
        /// </summary>
        public static string ReportApplicationName {
            get {
                return ResourceManager.GetString("ReportApplicationName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CRC.
        /// </summary>
        public static string ReportCRC {
            get {
                return ResourceManager.GetString("ReportCRC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Created.
        /// </summary>
        public static string ReportCreationDate {
            get {
                return ResourceManager.GetString("ReportCreationDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Customer.
        /// </summary>
        public static string ReportCustomer {
            get {
                return ResourceManager.GetString("ReportCustomer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Project report.
        /// </summary>
        public static string ReportDocumentTitle {
            get {
                return ResourceManager.GetString("ReportDocumentTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File name.
        /// </summary>
        public static string ReportFilename {
            get {
                return ResourceManager.GetString("ReportFilename", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Project not verified.
        /// </summary>
        public static string ReportNotVerified {
            get {
                return ResourceManager.GetString("ReportNotVerified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Project.
        /// </summary>
        public static string ReportProject {
            get {
                return ResourceManager.GetString("ReportProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Project verified.
        /// </summary>
        public static string ReportVerfied {
            get {
                return ResourceManager.GetString("ReportVerfied", resourceCulture);
            }
        }
    }
}
