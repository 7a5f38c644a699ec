namespace MeldaRo.ProjectConfiguration.LogicConfiguration.RoutingAlgorithm
{
  /// <summary>
  /// The straight part of a route that the user grabbed to drag it aside (<see cref="Routing.GetEndPoints"/>): its first
  /// and last node, whether it runs vertically or horizontally, and how far it may move towards the start and the end
  /// before it meets the rest of the route (in grid cells).
  /// </summary>
  public class EndPoints
  {
    public Direction Direction { get; set; }
    public PathNode EndNode { get; set; }
    public int EndDelta { get; set; }
    public PathNode StartNode { get; set; }
    public int StartDelta { get; set; }
  }
}
