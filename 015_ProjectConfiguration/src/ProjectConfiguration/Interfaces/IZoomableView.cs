namespace MeldaRo.ProjectConfiguration.Interfaces
{
    using Configuration;

    /// <summary>
    /// Is implemented from view items which can be zoomed
    /// </summary>
    public interface IZoomableView : IConfigurationItem
    {
        /// <summary>
        /// A double, so fractional scales such as 0.75 or 1.5 can be set.
        /// </summary>
        double ZoomFactor { get; set; }
    }
}
