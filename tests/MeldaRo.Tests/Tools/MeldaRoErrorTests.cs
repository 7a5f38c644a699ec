using MeldaRo.Tools;
using Xunit;

namespace MeldaRo.Tests.Tools
{
    public class MeldaRoErrorTests
    {
        [Fact]
        public void TheCategoryNamesSeverityCodeAndAreaAndTheDescriptionTakesTheParameters()
        {
            MeldaRoError error = MeldaRoError.Create(ErrorTypes.GatewayImportWrongType, "CAN");
            Assert.Equal("Error 0x1070000E (Project file)", error.Category);
            Assert.Equal("The file belongs to another gateway type (CAN).", error.Description);

            MeldaRoError warning = MeldaRoError.Create(ErrorTypes.ConnectionCutDueToUserRights);
            Assert.Equal(MeldaRoError.Severities.Warning, warning.Severity);
            Assert.Equal("Warning 0x10200005 (Device)", warning.Category);
        }
    }
}
