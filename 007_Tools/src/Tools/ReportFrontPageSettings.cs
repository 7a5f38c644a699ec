using System;
using System.Xml.Linq;
using MeldaRo.ProjectConfiguration.Target;

namespace MeldaRo.Tools
{
    /// <summary>
    /// The front page of printed reports: a logo, the company name and the address, each text with its font.
    /// Stored as the XML element <see cref="Configuration"/> in the user settings and in the project.
    /// </summary>
    public sealed class ReportFrontPageSettings
    {
        // The tag Project reads the project's front page from.
        private const string RootTag = ConfigurationFileTagNames.FrontPageSettigs;
        private const string ImageTag = "Image";
        private const string CompanyTag = "Company";
        private const string AddressTag = "Address";

        // The logo until one is chosen: a blank PNG of one transparent pixel (the dialog and the report need an image).
        private static readonly byte[] BlankImage = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAQAAAC1HAwCAAAAC0lEQVR42mNkYAAAAAYAAjCB0C8AAAAASUVORK5CYII=");

        private byte[] myImage = BlankImage;

        public ReportFrontPageSettings()
        {
            Company = new TextSettings(this);
            Address = new TextSettings(this);
        }

        /// <summary>Raised when a value changes.</summary>
        public event Action Changed;

        /// <summary>What the dialog's reset button goes back to.</summary>
        public ReportFrontPageSettings DefaultSettings { get; set; }

        public TextSettings Company { get; }

        public TextSettings Address { get; }

        /// <summary>Whether a logo was chosen (else <see cref="Image"/> is the blank placeholder).</summary>
        public bool HasImage => myImage != null && myImage != BlankImage;

        /// <summary>The logo as encoded image bytes.</summary>
        public byte[] Image
        {
            get { return myImage; }
            set
            {
                myImage = value;
                OnChanged();
            }
        }

        public XElement Configuration
        {
            get
            {
                return new XElement(
                    RootTag,
                    new XElement(ImageTag, HasImage ? Convert.ToBase64String(myImage) : string.Empty),
                    Company.ToXml(CompanyTag),
                    Address.ToXml(AddressTag));
            }
            set
            {
                if (value == null)
                {
                    return;
                }
                string image = (string)value.Element(ImageTag);
                myImage = string.IsNullOrEmpty(image) ? BlankImage : Convert.FromBase64String(image);
                Company.FromXml(value.Element(CompanyTag));
                Address.FromXml(value.Element(AddressTag));
                OnChanged();
            }
        }

        private void OnChanged()
        {
            Changed?.Invoke();
        }

        /// <summary>A text of the front page with its font colour (as "#AARRGGBB") and size.</summary>
        public sealed class TextSettings
        {
            private readonly ReportFrontPageSettings myOwner;
            private string myContent = string.Empty;
            private string myFontColor = "#FF000000";
            private int myFontSize = 16;

            internal TextSettings(ReportFrontPageSettings owner)
            {
                myOwner = owner;
            }

            public string Content
            {
                get { return myContent; }
                set { myContent = value; myOwner.OnChanged(); }
            }

            public string FontColor
            {
                get { return myFontColor; }
                set { myFontColor = value; myOwner.OnChanged(); }
            }

            public int FontSize
            {
                get { return myFontSize; }
                set { myFontSize = value; myOwner.OnChanged(); }
            }

            internal XElement ToXml(string tag)
            {
                return new XElement(tag, new XAttribute("FontColor", myFontColor), new XAttribute("FontSize", myFontSize), myContent);
            }

            internal void FromXml(XElement element)
            {
                if (element != null)
                {
                    // Reading XML turns CR LF into LF; the front page dialog splits the address on Environment.NewLine.
                    myContent = element.Value.Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
                    myFontColor = (string)element.Attribute("FontColor") ?? myFontColor;
                    myFontSize = (int?)element.Attribute("FontSize") ?? myFontSize;
                }
            }
        }
    }
}
