namespace MeldaRo.ProjectConfiguration.LogicConfiguration.RoutingAlgorithm
{
    /// <summary>
    /// The routing constants.
    /// </summary>
    internal static class RoutingConstants
    {
        /// <summary>
        /// The distance between two areas in x direction.
        /// </summary>
        internal const int AreaDistanceInXDirection = 3;

        /// <summary>
        /// The distance between two areas in y direction.
        /// </summary>
        internal const int AreaDistanceInYDirection = 1;

        /// <summary>
        /// The punishment cost for changing from horizontal into vertical direction.
        /// </summary>
        internal const int ChangeHorizontalDirectionPunishment = 8;

        /// <summary>
        /// The punishment cost for changing from vertical into horizontal direction.
        /// </summary>
        internal const int ChangeVerticalDirectionPunishment = 6;

        /// <summary>
        /// The cost when a connection goes through a connection. If we have two connections which cross
        /// then we need a higher cost than normal.
        /// </summary>
        internal const int CostConnection = 42;

        /// <summary>
        /// The cost when a connection goes through a free node.
        /// </summary>
        internal const int CostFreeNode = 2;

        /// <summary>
        /// The cost when a connection goes through an object (or the outside object).
        /// </summary>
        internal const int CostWall = -1024;

        /// <summary>
        /// The reward when following the previous connection (if we draw an own part of a specific
        /// connection, we don't want to change the direction with each step.
        /// </summary>
        internal const int SameConnectionReward = 1;
    }
}
