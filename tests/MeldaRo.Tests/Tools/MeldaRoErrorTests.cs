using System;
using System.Globalization;
using System.Linq;
using System.Resources;
using MeldaRo.Tools;
using Xunit;

namespace MeldaRo.Tests.Tools
{
    public class MeldaRoErrorTests
    {
        // Reads the resources the way MeldaRoError does, "Tools" + the error type's name.
        [Fact]
        public void EveryErrorTypeHasADescriptionAndTheCategoriesFormatTheCode()
        {
            var messages = new ResourceManager("MeldaRo.Tools.Resources.ErrorMessages", typeof(ErrorTypes).Assembly);

            string[] missing = Enum.GetNames(typeof(ErrorTypes))
                .Where(name => string.IsNullOrEmpty(messages.GetString("Tools" + name, CultureInfo.InvariantCulture)))
                .ToArray();

            Assert.Empty(missing);
            Assert.Equal(
                "Error 0x10100016 (Communication)",
                string.Format(messages.GetString("ToolsErrorText"), (int)ErrorTypes.InvalidPassword, messages.GetString("ToolsCommunicationErrorText")));
        }
    }
}
