using System;
using System.Reflection;

using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using MeldaRo.ProjectConfiguration.Target.Sdo;
using MeldaRo.Serialization;

namespace MeldaRo.NativeMethods {
    /// <summary>
    /// Decodes the live data that the connected device sends while it is monitored: the outputs of its function blocks
    /// (temp vector) and its online process image. Reports each port whose state changed since the last data, as the
    /// LogicEngine reports the ports of a simulation.
    /// </summary>
    public sealed class LiveDataAnalyser {
        private readonly object myLock = new object();
        private OnlineDataTempVector myTempVector;
        private OnlineData myOnlineData;

        private LiveDataAnalyser () {
        }

        public static LiveDataAnalyser Instance { get; } = new LiveDataAnalyser();

        public event LogicEngine.PortStateChangedDelegate PortStateChanged;

        /// <summary>
        /// Forgets the last data (a new connection): the next data reports every active port.
        /// </summary>
        public void Reset () {
            lock (myLock) {
                myTempVector = null;
                myOnlineData = null;
            }
        }

        public void SetLiveData (byte[] tempVector, byte[] onlineData) {
            lock (myLock) {
                if (tempVector != null && tempVector.Length > 0) {
                    myTempVector = Analyse(myTempVector, tempVector);
                }
                if (onlineData != null && onlineData.Length > 0) {
                    myOnlineData = Analyse(myOnlineData, onlineData);
                }
            }
        }

        /// <summary>
        /// Deserializes <paramref name="binaryData"/> and reports the changed bits of its arrays that are named like an
        /// <see cref="IoTypes"/> value: element = IoPin.Index, bit = IoPin.BitPosition (function blocks from 256 on are
        /// <see cref="IoTypes.Temporary2"/>).
        /// </summary>
        private T Analyse<T> (T last, byte[] binaryData) where T : class, new() {
            var data = new T();
            SerializationHelper.BinaryDeserialize(data, binaryData);
            foreach (PropertyInfo property in typeof(T).GetProperties()) {
                IoTypes type;
                if (!Enum.TryParse(property.Name, out type)) {
                    continue;
                }
                var values = (Array)property.GetValue(data);
                var lastValues = last == null ? null : (Array)property.GetValue(last);
                int bits = Buffer.ByteLength(values) / values.Length * 8;
                for (uint number = 0; number < values.Length; number++) {
                    ulong value = Convert.ToUInt64(values.GetValue(number));
                    ulong changed = value ^ (lastValues == null ? 0 : Convert.ToUInt64(lastValues.GetValue(number)));
                    for (int bit = 0; bit < bits; bit++) {
                        if (((changed >> bit) & 1) != 0) {
                            PortStateChanged?.Invoke(number < IoPin.TemporaryVector2Offset ? type : IoTypes.Temporary2,
                                number % IoPin.TemporaryVector2Offset, (uint)bit, ((value >> bit) & 1) != 0);
                        }
                    }
                }
            }
            return data;
        }
    }
}
