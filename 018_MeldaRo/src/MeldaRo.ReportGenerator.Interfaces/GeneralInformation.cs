namespace MeldaRo.ReportGenerator.Interfaces
{
    using System.Collections.Generic;
    using MeldaRo.Tools;

    /// <summary>
    /// What the top page, the header and the footer of a report tell about the project.
    /// <see cref="StationNames"/> and <see cref="StationCrcs"/> go together by index.
    /// </summary>
    public sealed class GeneralInformation
    {
        public string ProjectName { get; set; }

        public string ProjectHash { get; set; }

        public string FileName { get; set; }

        public string ApplicationName { get; set; }

        public string Customer { get; set; }

        public string Description { get; set; }

        public string Vendor { get; set; }

        public string CreationDate { get; set; }

        /// <summary>The page numbering text of the footer.</summary>
        public string PageNumbering { get; set; }

        public bool IsReportValid { get; set; }

        public bool IsVerfied { get; set; }

        public IList<string> StationNames { get; set; } = new List<string>();

        public IList<string> StationCrcs { get; set; } = new List<string>();

        public ReportFrontPageSettings FrontPage { get; set; }
    }
}
