using System.IO;

namespace MeldaRo.Tools
{
    /// <summary>A project file of the recent projects list: its full path and, for display, its name.</summary>
    public sealed class FileWrapper
    {
        public FileWrapper(string filePath)
        {
            FilePath = filePath;
        }

        public string FilePath { get; }

        public string FileName => Path.GetFileName(FilePath);

        public override bool Equals(object obj)
        {
            return obj is FileWrapper other && string.Equals(FilePath, other.FilePath, System.StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return FilePath == null ? 0 : FilePath.ToLowerInvariant().GetHashCode();
        }

        public override string ToString()
        {
            return FileName;
        }
    }
}
