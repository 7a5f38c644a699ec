using System.IO;
using System.Linq;
using MeldaRo.Tools.Resources;

namespace MeldaRo.Tools
{
    /// <summary>
    /// The names and the open/save dialog filters of the program's files; the texts come from the Tools resources.
    /// </summary>
    public static class FileConstants
    {
        /// <summary>The name of a project that was never saved (compared with the current file name).</summary>
        public static string NewFileName => Resource.ToolsNewFileName;

        public static string FileFilterProjectFile => Resource.ToolsProjectFileFileName;

        public static string FileFilterProjectXml => Resource.ToolsXmlFileName;

        public static string FileFilterFunctionBlockLibrary => Resource.ToolsFunctionBlockLibraryFileName;

        public static string FileFilterIoLibrary => Resource.ToolsIoTypeFileName;

        public static string FileFilterExportCsv => Resource.ToolsExportFileName;

        public static string FileFilterImages => Resource.ToolsImageFiles;

        public static string FileFilterLogReport => Resource.ToolsLogFile;

        public static string FileFilterUserConfig => Resource.ToolsUserConfigFileName;

        public static string FileFilterUserSettings => Resource.ToolsUserSettingsFileName;

        public static string FileFilterDummyModuleFile => Resource.ToolDummyModuleFileName;

        /// <summary>Every file the program opens (projects, project XML, libraries): one entry with all patterns, then each kind, then all files.</summary>
        public static string FileFilterAllProgramFiles
        {
            get
            {
                string[] filters = { FileFilterProjectFile, FileFilterProjectXml, FileFilterFunctionBlockLibrary, FileFilterIoLibrary };
                string patterns = string.Join(";", filters.Select(filter => filter.Split('|')[1]));
                return $"{Resource.ToolsProgramName} ({patterns})|{patterns}|{string.Join("|", filters)}|{Resource.ToolsAllFilesFileName}";
            }
        }

        /// <summary>The autosave file beside the project: "name.spf" gives "name.bak.spf".</summary>
        public static string GetBackupFileName(string fileName)
        {
            return Path.ChangeExtension(fileName, ".bak" + Path.GetExtension(fileName));
        }

        /// <summary>The default name of a log written for the project: "name.spf" gives "name.log".</summary>
        public static string GetLogFileName(string fileName)
        {
            return Path.ChangeExtension(fileName, ".log");
        }
    }
}
