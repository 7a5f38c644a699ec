namespace MeldaRo.ProjectConfiguration.LogicConfiguration.RoutingAlgorithm
{
    /// <summary>
    /// The interface for indexed objects.
    /// </summary>
    internal interface IIndexedObject
    {
        /// <summary>
        /// Gets or sets the index.
        /// </summary>
        int Index { get; set; }
    }
}
