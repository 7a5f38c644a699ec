namespace MeldaRo.HelpLibrary
{
    using System;
    using System.IO;

    /// <summary>
    /// The help pages and the licence document, shipped as files in the Help folder beside the program.
    /// </summary>
    public static class HelpContentProvider
    {
        private const string IndexName = "index";

        private static readonly string HelpFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help");

        /// <summary>The full path of the HTML page for the help name, or of the help's index page if it has none.</summary>
        public static string GetHtmlHelpName(string helpName)
        {
            string file = Path.Combine(HelpFolder, (string.IsNullOrEmpty(helpName) ? IndexName : helpName) + ".html");
            return File.Exists(file) ? file : Path.Combine(HelpFolder, IndexName + ".html");
        }

        /// <summary>The licence document (PDF).</summary>
        public static Stream GetLicenceStream()
        {
            return File.OpenRead(Path.Combine(HelpFolder, "Licence.pdf"));
        }
    }
}
