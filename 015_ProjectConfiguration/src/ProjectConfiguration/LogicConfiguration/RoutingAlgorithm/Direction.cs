namespace MeldaRo.ProjectConfiguration.LogicConfiguration.RoutingAlgorithm
{
    /// <summary>
    /// The direction of connections.
    /// </summary>
    public enum Direction
    {
        /// <summary>
        /// The connections know only vertical/horizontal directions (but no diagonal).
        /// </summary>
        Vertical,

        /// <summary>
        /// The connections know only horizontal/vertical directions (but no diagonal).
        /// </summary>
        Horizontal,
    }
}
