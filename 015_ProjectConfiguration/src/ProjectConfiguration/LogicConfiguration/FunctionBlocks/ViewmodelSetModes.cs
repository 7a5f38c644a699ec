/*
 * The two view-model update modes are numbered from 1, so the default value zero matches neither.
 */
namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks
{
    public enum ViewmodelSetModes
    {
        Manual      = 1, //!< DoNotConvertManualChangesIntoParameterChanges, UpdatePresenterOnPropertyChange
        Automatic   = 2  //!< ConvertManualChangesIntoParameterChanges, DoNotUpdatePresenterOnPropertyChange
    }
}
