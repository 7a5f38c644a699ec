namespace MeldaRo.NativeMethods {
    /// <summary>
    /// Keeps the live data that the connected device sends while it is monitored: the temporary values of its logic
    /// (temp vector) and its online process image, the last received of each.
    /// </summary>
    public sealed class LiveDataAnalyser {
        private readonly object myLock = new object();
        private byte[] myTempVector = new byte[0];
        private byte[] myOnlineData = new byte[0];

        private LiveDataAnalyser () {
        }

        public static LiveDataAnalyser Instance { get; } = new LiveDataAnalyser();

        public void SetLiveData (byte[] tempVector, byte[] onlineData) {
            lock (myLock) {
                if (tempVector != null && tempVector.Length > 0) {
                    myTempVector = tempVector;
                }
                if (onlineData != null && onlineData.Length > 0) {
                    myOnlineData = onlineData;
                }
            }
        }
    }
}
