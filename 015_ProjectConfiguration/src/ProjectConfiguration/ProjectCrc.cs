using System.Text;
using MeldaRo.ProjectConfiguration.Target.Sdo;

namespace MeldaRo.ProjectConfiguration
{
    /// <summary>
    /// The vendor data that protects the files a project exports: the vendor of the project's own modules
    /// (<see cref="ModuleTypeCode.VendorIds.Bribelia"/>) as bytes, whose hash is the key of encrypted gateway and dummy
    /// module files.
    /// </summary>
    public sealed class ProjectCrc
    {
        private ProjectCrc()
        {
            Vendor = Encoding.UTF8.GetBytes(ModuleTypeCode.VendorIds.Bribelia.ToString());
        }

        public static ProjectCrc Instance { get; } = new ProjectCrc();

        public byte[] Vendor { get; }
    }
}
