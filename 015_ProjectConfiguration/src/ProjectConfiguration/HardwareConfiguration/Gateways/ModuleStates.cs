/*
 * Holds a station's status byte factories in a fixed order: byte 1 and then byte 2 for the input
 * state, followed by byte 1 and then byte 2 for the output state.
 */
using System.Collections.Generic;

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways
{
    public class ModuleStates : List<StatusDataByteFactory>
    {
        public ModuleStates(Station station)
        {
            Add(new StatusDataByteFactory(station, StatusDataByteFactory.ByteNumber.Byte1, StatusDataByteFactory.ModuleState.Input));
            Add(new StatusDataByteFactory(station, StatusDataByteFactory.ByteNumber.Byte2, StatusDataByteFactory.ModuleState.Input));
            Add(new StatusDataByteFactory(station, StatusDataByteFactory.ByteNumber.Byte1, StatusDataByteFactory.ModuleState.Output));
            Add(new StatusDataByteFactory(station, StatusDataByteFactory.ByteNumber.Byte2, StatusDataByteFactory.ModuleState.Output));
        }
    }
}
