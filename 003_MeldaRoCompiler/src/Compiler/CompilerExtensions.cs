/*
 * Debug helper that writes a compiler's ToString text to a file, defaulting to a fixed name in the
 * temp directory.
 */
using System.Diagnostics;
using System.IO;
using NLog;

namespace MeldaRo.Compiler
{
    public static class CompilerExtensions
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public static string GetTempDiagnosisFileName()
        {
            return string.Format("{0}meldaRo.CompilerDiag.txt", Path.GetTempPath());
        }

        /// <summary>
        /// Because of Conditional("DEBUG"), calls and their argument evaluation are dropped from
        /// builds without the DEBUG symbol. A null or empty name falls back to the temp file, and
        /// an existing file is overwritten.
        /// </summary>
        [Conditional("DEBUG")]
        public static void WriteDiagnosis(this Compiler compiler, string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                fileName = GetTempDiagnosisFileName();
            }
            Logger.Info("Writing compiler diagnosis into file \"{0}\"", fileName);
            using (StreamWriter streamWriter = new StreamWriter(fileName))
            {
                streamWriter.WriteLine(compiler.ToString());
            }
        }
    }
}
