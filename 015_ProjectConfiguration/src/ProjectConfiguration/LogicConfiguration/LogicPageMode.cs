namespace MeldaRo.ProjectConfiguration.LogicConfiguration
{
    /// <summary>
    /// Only Editable allows moving or editing. Every other mode allows clicks only, so test for
    /// Editable rather than listing the others.
    /// </summary>
    public enum LogicPageMode
    {
        Editable,   // symbols can be edited and moved
        Simulation, // symbols can be clicked, not moved nor edited
        Playback,   // symbols can be clicked, not moved nor edited
        Forced,     // symbols can be clicked, not moved nor edited
        LiveActive, // symbols can be clicked, not moved nor edited
        LiveStopped,// symbols can be clicked, not moved nor edited
        LiveASync   // symbols can be clicked, not moved nor edited
    }
}
