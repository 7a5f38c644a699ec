/*
 * Builds a displayable diagnostic message from one semicolon-separated text line: the constructor
 * strips control characters, splits on ';' and maps nine positional fields onto the inherited
 * properties. Callers can use IsHeader to skip the column-title line before constructing.
 */
namespace MeldaRo.Communication.Interfaces
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Text;

    using ProjectConfiguration.Target.Sdo;

    using MeldaRo.Tools.Safe;

    /// <summary>Diagnosemeldungslistencontrol.</summary>
    public sealed class DiagnosticMessageViewModel : DiagnosticMessage
    {
        #region Constructors and Destructors

        /// <summary>Initializes a new instance of the <see cref="DiagnosticMessageViewModel"/> class.</summary>
        /// <param name="csvData">CSV-Daten für die Anzeige einer Diagnosemeldung.</param>
        public DiagnosticMessageViewModel(string csvData)
        {
            // ReSharper disable UseObjectOrCollectionInitializer

            try
            {
                var builder = new StringBuilder(csvData.Length);

                // Only characters at or above 0x20 pass, so CR, LF, tab and other control
                // characters are dropped before splitting.
                foreach (var c in csvData.Where(c => (c >= 0x20) && ((c < 0x80) || (c > 0x0A))))
                {
                    builder.Append(c);
                }

                // A line with fewer than nine fields fails on indexing; that error, like any
                // conversion error, is rethrown as MeldaRoException.
                var csv = builder.ToString().Split(';');

                this.Severity = (Severities)Convert.ToUInt32(csv[0]);
                this.SeverityText = csv[1];
                this.TimeStamp = Convert.ToUInt32(csv[2]);

                if (!string.IsNullOrWhiteSpace(csv[3]))
                {
                    // Field 3 counts seconds since 1970-01-01, e.g. "86400" gives 1970-01-02
                    // 00:00:00. If it is blank, LocalTime stays unset.
                    var time = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                    time = time.AddSeconds(Convert.ToInt64(csv[3]));

                    this.LocalTime = time.ToString(CultureInfo.CurrentCulture);
                }

                this.Source = (Sources)Convert.ToUInt32(csv[4]);
                this.SourceText = csv[5];
                // A value of "1A" becomes "0x1A".
                this.CategoryId = string.Format("0x{0}", csv[6]);
                this.CategoryText = csv[7];
                this.Description = csv[8];
            }
            catch (Exception exception)
            {
                throw new MeldaRoException(exception);
            }

            // ReSharper restore UseObjectOrCollectionInitializer
        }

        #endregion Constructors and Destructors

        #region Public Properties

        /// <summary>Gets the time stamp as string.</summary>
        [UsedImplicitly]
        public string TimeStampAsString
        {
            get
            {
                // TimeStamp is read as a duration in seconds, e.g. 90061 gives "01:01:01:01"
                // (days:hours:minutes:seconds).
                var time = TimeSpan.FromSeconds(TimeStamp);

                return time.ToString("dd\\:hh\\:mm\\:ss");
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>Erkennt, ob es sich um eine Überschriftszeile handelt.</summary>
        /// <param name="csvData">CSV-Daten.</param>
        /// <returns>Liefert Wahr, falls es sich um eine Überschriftszeile handelt.</returns>
        public static bool IsHeader(string csvData)
        {
            // The match is case-sensitive and requires the semicolon directly after the title.
            return csvData.StartsWith("Severity-ID;");
        }

        #endregion Public Methods
    }
}
