namespace MeldaRo.ProjectConfiguration.Interfaces.Logic
{
    public static class FunctionBlockErrorTypesExtensions
    {
        public static bool IsOk(this FunctionBlockErrorTypes error)
        {
            return error == FunctionBlockErrorTypes.NoError;
        }
    }
}
