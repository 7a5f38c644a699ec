/*
 * A placeholder hardware module for the configuration tree that holds an article number, a part
 * name and a tree icon, and can move its GUI configuration and icon to and from a file. Export
 * builds an element named ElementType, adds GuiConfiguration and the icon as Base64, then
 * compresses it, encrypts it with the static Key and saves it. Import undoes these steps in
 * reverse order and checks the element name before it changes anything. The constructor reads
 * Project.CurrentProject.CurrentStation, so a current project must exist when an instance is
 * created. Most status, LED and version members are empty or return null.
 */
namespace MeldaRo.ProjectConfiguration.HardwareConfiguration
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Security.Cryptography;
  using System.Windows.Input;
  using System.Xml.Linq;

  using Gateways;

  using Gui.Interfaces;

  using Interfaces;

  using IoConfiguration;

  using NLog;

  using NativeMethods;

  using ObjectRepository.Interfaces;

  using Resources;

  using Tools;
  using Tools.Safe;
  using Tools.Safe.Serialization;

  [UserControlView(
    "MeldaRo.Gui.UserControls.Hardware.DummyUserControl, Gui")]
  [ConfigurationTag("DummyModule")]
  public class DummyModuleViewModel :
    ConfigurationItemBase,
    IHardwareModule
  {
    public DummyModuleViewModel()
    {
      IsTreeIconChangeable = true;
      // Station has no setter, so the station that is current at construction stays fixed for this
      // module.
      Station = Project.CurrentProject.CurrentStation;
    }

    #region Properties

    [DisplayType(
      DisplayTypes.String,
      1,
      "",
      "",
      true,
      null)]
    [DisplayCategory(DisplayCategoryAttribute.Categories.HardwareConfiguration, 0)]
    [SerializationType]
    public string ArticleNumber
    {
      get
      {
        return myArticleNumber;
      }
      set
      {
        // The undo entry gets the old and new value and a lambda that assigns the field and raises
        // the change, so the edit can be undone.
        AddToUndoManager(
          nameof(ArticleNumber),
          ArticleNumber,
          value,
          () =>
          {
            myArticleNumber = value;
            OnPropertyChanged(nameof(ArticleNumber));
          });
      }
    }

    /// <summary>
    /// "Export" Button
    /// </summary>
    [DisplayType(
      DisplayTypes.Command,
      1,
      "",
      "",
      true,
      null,
      CommandName = "SaveAs",
      ResourceName = nameof(Tools.MultilingualResXLookup.Export))]
    [DisplayCategory(DisplayCategoryAttribute.Categories.Export, 0)]
    public ICommand ExportButton { get; set; }

    /// <summary>
    /// link to the corresponding hardware item in the module catalog
    /// </summary>
    private IRepositoryItem myFactory;

    [SerializationType]
    public IRepositoryItem Factory
    {
      get
      {
        return myFactory;
      }

      set
      {
        myFactory = value;
        // Assigning a catalog item pushes its repository properties into this module. A null value
        // only clears the field and skips the call.
        myFactory?.SetRepositoryProperties(this);
      }
    }

    public IList<ConfigurationItemFixedInputHardware> FixedInputs
    {
      get
      {
        return null;
      }
    }

    private int myHardwareModuleId;

    [SerializationType]
    public int HardwareModuleId
    {
      get
      {
        return myHardwareModuleId;
      }

      set
      {
        // Assigning the same id returns early, so no change notification is raised.
        if (Equals(value, myHardwareModuleId))
        {
          return;
        }

        myHardwareModuleId = value;
        OnPropertyChanged(nameof(HardwareModuleId));
      }
    }

    [DisplayType(
      DisplayTypes.String,
      0,
      "",
      "",
      true,
      null,
      MaxValue = 30d)]
    [DisplayCategory(DisplayCategoryAttribute.Categories.HardwareConfiguration, 0)]
    [SerializationType]
    public string HardwarePart
    {
      get
      {
        // HardwarePart has no field of its own. It reads and writes the inherited Header.
        return Header;
      }

      set
      {
        // The undo entry is keyed under Header rather than HardwarePart. UpdateName runs after
        // Header changes, so the derived name follows the new part name.
        AddToUndoManager(
          nameof(Header),
          Header,
          value,
          () =>
          {
            Header = value;
            OnPropertyChanged(nameof(HardwarePart));
            UpdateName();
          });
      }
    }

    public Station HardwareStation { get; set; }

    public override bool HasUserDocumentation
    {
      get
      {
        return true;
      }
    }

    public int ImageHeight => 458;

    public int ImageWidth => 110;

    /// <summary>
    /// "Import" Button
    /// </summary>
    [DisplayType(
      DisplayTypes.Command,
      3,
      "",
      "",
      true,
      null,
      CommandName = "Open",
      ResourceName = nameof(Tools.MultilingualResXLookup.Import))]
    [DisplayCategory(DisplayCategoryAttribute.Categories.Export, 0)]
    public ICommand ImportButton { get; set; }

    private bool myIsDragged;

    /// <summary>
    /// is this hardware module currently in use for drag n drop?
    /// </summary>
    public bool IsDragged
    {
      get
      {
        return myIsDragged;
      }

      set
      {
        if (value.Equals(myIsDragged))
        {
          return;
        }

        myIsDragged = value;
        // This uses the NotDirty notification, so starting or ending a drag is not recorded like a
        // configuration edit.
        OnPropertyChangedNotDirty(nameof(IsDragged));
      }
    }

    public bool IsExpandable => false;

    public bool IsExpanded { get; set; }

    public StatusDataBit ModuleInputState => null;

    public StatusDataBit ModuleOutputState => null;

    public RelayCommand OpenHardwareStatus
    {
      get
      {
        return null;
      }

      set
      {
      }
    }

    /// <summary>
    /// Status der Ports eines IOs
    /// </summary>
    public List<StatusPortViewModel> StatusPorts => new List<StatusPortViewModel>();

    public Station Station { get; }

    public Terminals TerminalType { get; set; }
    public ModuleVersionCodeExtensions.ModuleVersion Version { get; } = ModuleVersionCodeExtensions.ModuleVersion.Without;

    /// <summary>
    /// Computed once when the type is first used: a 32-byte SHA-256 hash of
    /// ProjectCrc.Instance.Vendor. Export and Import share it, so a file imports only when that
    /// vendor value produced the same key.
    /// </summary>
    private static readonly byte[] Key = SHA256
                                           .Create()
                                           .ComputeHash(ProjectCrc
                                                          .Instance.Vendor);

    /// <summary>
    /// Logger
    /// </summary>
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Starts empty rather than null, so ArticleNumber never returns null before it is first set.
    /// </summary>
    private string myArticleNumber = string.Empty;

    #endregion Properties

    #region Methods

    public void AddHardwareModule()
    {
    }

    public void Export(string fileName)
    {
      var result = new XElement(ElementType);
      result.Add(GuiConfiguration);

      // The icon is looked up by its TreeIcon key. If no resource is found, the file is written
      // without an Image element.
      var myIcon = Project.CurrentProject.DynamicResources.FindResource(TreeIcon);
      if (myIcon != null)
      {
        // Export expects the icon's ImageSource to be a BitmapImage, which GetBytes turns into raw
        // bytes.
        var image = (System.Windows.Media.Imaging.BitmapImage)myIcon.ImageSource;
        var bytes = image
                      .GetBytes();
        result.Add(new XElement("Image", System.Convert.ToBase64String(bytes)));
      }

      // Compression runs before encryption. Import must decrypt first and decompress second to get
      // the element back.
      result.CompressAllElements(ElementType);
      result = result.Encrypt(Key);
      XDocumentPortal.Save(fileName, new XDocument(result));
    }

    public void Import(string fileName)
    {
      try
      {
        var fromFile = XDocumentPortal.Load(fileName);
        // The root of the loaded document is decrypted with the same static Key that Export used.
        var result = fromFile.Root.Decrypt(Key);
        result.DeCompressAllElements(ElementType);

        // The name check runs only after decryption and decompression, because the stored root
        // name is not readable before then.
        if (ElementType != result.Name)
        {
          throw new MeldaRoException("wrong element name found {0}", result.Name);
        }

        // Reads the child named DummyModule. If the child is missing, Element returns null and
        // null is assigned.
        GuiConfiguration = result.Element("DummyModule");
        var imageFromFile = result.Element("Image");
        if (imageFromFile != null)
        {
          var bytes = System.Convert.FromBase64String(imageFromFile.Value);
          var myIcon = bytes.ToImage();
          // The decoded image is registered under the current TreeIcon key. The notification then
          // refreshes the tree icon without marking the project dirty.
          Project.CurrentProject.DynamicResources.AddImage(TreeIcon, myIcon, this);
          OnPropertyChangedNotDirty(nameof(TreeIcon));
        }
      }
      catch (Exception ex)
      {
        // Any failure while loading, decrypting, checking the name or decoding Base64 is logged
        // and shown as an import error, and nothing is rethrown. If decoding the image fails,
        // GuiConfiguration has already been replaced.
        Logger.Error(ex.ToString);
        MeldaRoError.Create(ex, ErrorTypes.DummyModuleImportError, ElementType)
                      .Show();
      }
    }

    public bool IsSafe()
    {
      return false;
    }

    public void RemoveHardwareModule()
    {
    }

    public void UpdateLedStatus(Target.Sdo.LedMonitorStation ledMonitor)
    {
    }

    public void UpdateVersion(
      Target.Sdo.ModuleTypeCode moduleTypeCode,
      Target.Sdo.SerialNumber serialNumber,
      Target.Sdo.ModuleVersionCode moduleVersionCode,
      Target.Sdo.HardwareVersionAndSoftwareCrc hardwareVersionAndSoftwareCrc)
    {
    }

    #endregion Methods
  }
}
