namespace MeldaRo.ProjectConfiguration.Target.Protocol
{
    public static class ProtocolCommandTypesExtensions {
        #region Public Methods and Operators
        /// <summary>
        /// True for Read and WriteRead alike; every other command type yields false.
        /// </summary>
        public static bool IsRead(this ProtocolCommandTypes commandType)
        {
            return ProtocolCommandTypes.Read == commandType || ProtocolCommandTypes.WriteRead == commandType;
        }
        #endregion
    }
}
