namespace MeldaRo.Tools.Resources {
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MeldaRo.Tools.Resources.Resource", typeof(Resource).Assembly);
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
        
        public static string ToolDummyModuleFileName {
            get {
                return ResourceManager.GetString("ToolDummyModuleFileName", resourceCulture);
            }
        }
        
        public static string ToolsAllFilesFileName {
            get {
                return ResourceManager.GetString("ToolsAllFilesFileName", resourceCulture);
            }
        }
        
        public static string ToolsCompanyAddress {
            get {
                return ResourceManager.GetString("ToolsCompanyAddress", resourceCulture);
            }
        }
        
        public static string ToolsCompanyName {
            get {
                return ResourceManager.GetString("ToolsCompanyName", resourceCulture);
            }
        }
        
        public static string ToolsExportFileName {
            get {
                return ResourceManager.GetString("ToolsExportFileName", resourceCulture);
            }
        }
        
        public static string ToolsFunctionBlockLibraryFileName {
            get {
                return ResourceManager.GetString("ToolsFunctionBlockLibraryFileName", resourceCulture);
            }
        }
        
        public static string ToolsGatewayConfigFileName {
            get {
                return ResourceManager.GetString("ToolsGatewayConfigFileName", resourceCulture);
            }
        }
        
        public static string ToolsGatewayConfigXmlFileName {
            get {
                return ResourceManager.GetString("ToolsGatewayConfigXmlFileName", resourceCulture);
            }
        }
        
        public static string ToolsImageFiles {
            get {
                return ResourceManager.GetString("ToolsImageFiles", resourceCulture);
            }
        }
        
        public static string ToolsIoTypeFileName {
            get {
                return ResourceManager.GetString("ToolsIoTypeFileName", resourceCulture);
            }
        }
        
        public static string ToolsLogFile {
            get {
                return ResourceManager.GetString("ToolsLogFile", resourceCulture);
            }
        }
        
        public static string ToolsMessageSearchingForStations {
            get {
                return ResourceManager.GetString("ToolsMessageSearchingForStations", resourceCulture);
            }
        }
        
        public static string ToolsNewFileName {
            get {
                return ResourceManager.GetString("ToolsNewFileName", resourceCulture);
            }
        }
        
        public static string ToolsProgramName {
            get {
                return ResourceManager.GetString("ToolsProgramName", resourceCulture);
            }
        }
        
        public static string ToolsProgramNameItalicPart {
            get {
                return ResourceManager.GetString("ToolsProgramNameItalicPart", resourceCulture);
            }
        }
        
        public static string ToolsProgramNameNormalPart {
            get {
                return ResourceManager.GetString("ToolsProgramNameNormalPart", resourceCulture);
            }
        }
        
        public static string ToolsProgramNameOldVersion {
            get {
                return ResourceManager.GetString("ToolsProgramNameOldVersion", resourceCulture);
            }
        }
        
        public static string ToolsProjectFileFileName {
            get {
                return ResourceManager.GetString("ToolsProjectFileFileName", resourceCulture);
            }
        }
        
        public static string ToolsReportFileName {
            get {
                return ResourceManager.GetString("ToolsReportFileName", resourceCulture);
            }
        }
        
        public static string ToolsTargetProjectFile {
            get {
                return ResourceManager.GetString("ToolsTargetProjectFile", resourceCulture);
            }
        }
        
        public static string ToolsUserConfigFileName {
            get {
                return ResourceManager.GetString("ToolsUserConfigFileName", resourceCulture);
            }
        }
        
        public static string ToolsUserSettingsFileName {
            get {
                return ResourceManager.GetString("ToolsUserSettingsFileName", resourceCulture);
            }
        }
        
        public static string ToolsXmlFileName {
            get {
                return ResourceManager.GetString("ToolsXmlFileName", resourceCulture);
            }
        }
    }
}
