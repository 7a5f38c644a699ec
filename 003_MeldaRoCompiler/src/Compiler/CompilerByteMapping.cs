using System.Xml.Linq;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Gateway;
using MeldaRo.ProjectConfiguration.Target.Logic;
using MeldaRo.Serialization;

namespace MeldaRo.Compiler
{
  /// <summary>
  /// byte mapping
  /// </summary>
  internal sealed class CompilerByteMapping : ICompilerByteMapping, IConfigurationItemTarget
  {
    #region Ctor

    internal CompilerByteMapping()
    {
      Mapping = new ByteMap();
    }

    #endregion Ctor

    #region Properties

    /// <summary>
    /// Gets or sets the byte mapping.
    /// </summary>
    /// <value>
    /// The byte mapping.
    /// </value>
    public ByteMap Mapping { get; private set; }

    public XElement TargetConfiguration
    {
      get
      {
        return SerializationHelper.XmlSerialize(Mapping);
      }

      set
      {
        SerializationHelper.XmlDeserialize(Mapping, value);
      }
    }

    /// <summary>
    /// Sets the destination.
    /// </summary>
    /// <value>
    /// The destination.
    /// </value>
    internal IoByte Destination
    {
      set
      {
        if (value != null)
        {
          Mapping.Destination = value;
        }
      }
    }

    /// <summary>
    /// Sets the source.
    /// </summary>
    /// <value>
    /// The source.
    /// </value>
    internal IoByte Source
    {
      set
      {
        if (value != null)
        {
          Mapping.Source = value;
        }
      }
    }

    #endregion Properties

    #region Methods

    public override string ToString()
    {
      return Mapping.ToString();
    }

    #endregion Methods
  }
}
