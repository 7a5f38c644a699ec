using System;
using System.Xml.Linq;

namespace MeldaRo.Tools
{
    /// <summary>
    /// The front page of printed reports: a logo, the company name and the address, each text with its font.
    /// Stored as the XML element <see cref="Configuration"/> in the user settings and in the project.
    /// </summary>
    public sealed class ReportFrontPageSettings
    {
        private const string RootTag = "ReportFrontPage";
        private const string ImageTag = "Image";
        private const string CompanyTag = "Company";
        private const string AddressTag = "Address";

        private byte[] myImage;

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
                    new XElement(ImageTag, myImage == null ? string.Empty : Convert.ToBase64String(myImage)),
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
                myImage = string.IsNullOrEmpty(image) ? null : Convert.FromBase64String(image);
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
                    myContent = element.Value;
                    myFontColor = (string)element.Attribute("FontColor") ?? myFontColor;
                    myFontSize = (int?)element.Attribute("FontSize") ?? myFontSize;
                }
            }
        }
    }
}
