/*
 * Marks a message as unsegmented (0) or as the begin, inner or end part.
 */
namespace MeldaRo.ProjectConfiguration.Target.Protocol
{
  public enum SegmentationTypes
  {
    Unsegmented = 0,
    SegmentBegin,
    SegmentInner,
    SegmentEnd
  };
}
