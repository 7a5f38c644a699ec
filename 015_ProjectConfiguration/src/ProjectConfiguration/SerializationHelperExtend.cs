using System;
using System.Linq;
using System.Xml.Linq;
using MeldaRo.ProjectConfiguration.Target;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.ProjectConfiguration.Target.Gateway;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using MeldaRo.ProjectConfiguration.Target.Sdo;
using MeldaRo.Serialization;
using MeldaRo.Serialization.Tools;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration
{
    /// <summary>
    /// extend the SerializationHelper to deal with the class I do not want to alter
    /// </summary>
    public static class SerializationHelperExtend
    {
        /// <summary>
        /// Serializes the specified object to / from string.
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <returns></returns>
        public static string StringSerialize(object obj)
        {
            return SerializationHelper.StringSerialize(obj);
        }

        /// <summary>
        /// Serializes from xml to / from object
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <param name="value">The value.</param>
        public static void XmlDeserialize(this object obj, XElement value)
        {
            if (obj is CpuModuleV2Config)
            {
                CpuModuleV2Config cpuModuleV2Config = (CpuModuleV2Config)obj;

                XElement tmpElement = value.Element(ConfigurationFileTagNames.CpuModuleDataInput);
                SerializationHelper.XmlDeserialize(cpuModuleV2Config.DataInput, tmpElement);

                tmpElement = value.Element(ConfigurationFileTagNames.CpuModuleDataOutput);
                SerializationHelper.XmlDeserialize(cpuModuleV2Config.DataOutput, tmpElement);

                tmpElement = value.Element(ConfigurationFileTagNames.CpuModuleDataFastShutOff);
                SerializationHelper.XmlDeserialize(cpuModuleV2Config.DataFastShutOff, tmpElement);
            }
            else if (obj is IoModuleV2Config)
            {
                IoModuleV2Config ioModuleV2Config = (IoModuleV2Config)obj;

                XElement tmpElement = value.Element(ConfigurationFileTagNames.IoModuleData1);
                SerializationHelper.XmlDeserialize(ioModuleV2Config.Data1, tmpElement);

                tmpElement = value.Element(ConfigurationFileTagNames.IoModuleData2);
                SerializationHelper.XmlDeserialize(ioModuleV2Config.Data2, tmpElement);

                tmpElement = value.Element(ConfigurationFileTagNames.IoModuleCrc);
                SerializationHelper.XmlDeserialize(ioModuleV2Config.Crc, tmpElement);
            }
            else if (obj is IoModuleUnsafeConfig)
            {
                IoModuleUnsafeConfig ioModuleUnsafeConfig = (IoModuleUnsafeConfig)obj;

                XElement tmpElement = value.Element(ConfigurationFileTagNames.IoModuleData1);
                SerializationHelper.XmlDeserialize(ioModuleUnsafeConfig.Data1, tmpElement);
            }
            else if (obj is GatewayCanConfig)
            {
                XmlDeserializeGateway<GatewayDataCan>(obj, value);
            }
            else if (obj is GatewayModBusConfig)
            {
                XmlDeserializeGateway<GatewayDataModBus>(obj, value);
            }
            else if (obj is GatewayProfiBusConfig)
            {
                XmlDeserializeGateway<GatewayDataProfiBus>(obj, value);
            }
            else if (obj is GatewayProfiNetConfig)
            {
                XmlDeserializeGateway<GatewayDataProfiNet>(obj, value);
            }
            else if (obj is GatewayEthernetIpConfig)
            {
                XmlDeserializeGateway<GatewayDataEthernetIp, GatewayDataDeviceName, GatewayDataTagName>(obj, value);
            }
            else if (obj is GatewayEtherCatConfig)
            {
                XmlDeserializeGateway<GatewayDataEtherCatAddress, GatewayDataDeviceName>(obj, value);
            }
            else if (obj is FunctionBlockBase)
            {
                FunctionBlockBase fb = (FunctionBlockBase)obj;
                SerializationHelper.XmlDeserialize(obj, value);
                XAttribute tmp = value.Attribute("SequenceNumber");
                if (tmp != null)
                {
                    fb.Number = UInt32.Parse(tmp.Value);
                }
            }
            else
            {
                SerializationHelper.XmlDeserialize(obj, value);
            }
        }

        /// <summary>
        /// Serializes from object to / from xml.
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <returns></returns>
        public static XElement XmlSerialize(this object obj)
        {
            ConfigurationTagAttribute tagAttribute = Util.GetCustomAttribute<ConfigurationTagAttribute>(obj);

            string tagName = tagAttribute.XmlTagname;

            XElement xml;
            if (obj is CpuModuleV2Config)
            {
                CpuModuleV2Config cpuModuleV2Config = (CpuModuleV2Config)obj;

                //     <S50 S500="1" S501="1" S502="0" />
                //     <S51 S510="1" S511="1" S512="0" />
                //     <S52 S520="1" S521="0" S522="0" />
                xml = new XElement(tagName,
                    SerializationHelper.XmlSerialize(cpuModuleV2Config.DataInput),
                    SerializationHelper.XmlSerialize(cpuModuleV2Config.DataOutput),
                    SerializationHelper.XmlSerialize(cpuModuleV2Config.DataFastShutOff));
            }
            else if (obj is IoModuleV2Config)
            {
                IoModuleV2Config ioModuleV2Config = (IoModuleV2Config)obj;

                XElement data1 = SerializationHelper.XmlSerialize(ioModuleV2Config.Data1);
                XElement data2 = SerializationHelper.XmlSerialize(ioModuleV2Config.Data2);

                ioModuleV2Config.Crc.ChecksumModule = CalculateChecksumIoModule(ioModuleV2Config);
                XElement crc = SerializationHelper.XmlSerialize(ioModuleV2Config.Crc);

                //     <S4 S40="0" S41="0" S42="0" S43="0" S44="0" />
                //     <S98 S980="0" S981="0" S982="0" S983="0" S984="0" />
                //     <S5 S50="0" />
                xml = new XElement(tagName, data1, data2, crc);
            }
            else if (obj is IoModuleUnsafeConfig)
            {
                IoModuleUnsafeConfig ioModuleUnsafeConfig = (IoModuleUnsafeConfig)obj;

                XElement data1 = SerializationHelper.XmlSerialize(ioModuleUnsafeConfig.Data1);

                //     <S4 S40="0" S41="0" S42="0" S43="0" S44="0" />     
                xml = new XElement(tagName, data1);
            }
            else if (obj is GatewayCanConfig)
            {
                xml = XmlSerializeGateway<GatewayDataCan>(obj, tagName);
            }
            else if (obj is GatewayModBusConfig)
            {
                xml = XmlSerializeGatewayWithoutSDO104<GatewayDataModBus>(obj, tagName);
            }
            else if (obj is GatewayProfiBusConfig)
            {
                xml = XmlSerializeGateway<GatewayDataProfiBus>(obj, tagName);
            }
            else if (obj is GatewayEtherCatConfig)
            {
                xml = XmlSerializeGateway<GatewayDataEtherCatAddress, GatewayDataDeviceName>(obj, tagName);
            }
            else if (obj is GatewayProfiNetConfig)
            {
                xml = XmlSerializeGatewayWithoutSDO104<GatewayDataProfiNet>(obj, tagName);
            }
            else if (obj is GatewayEthernetIpConfig)
            {
                xml = XmlSerializeGateway<GatewayDataEthernetIp, GatewayDataDeviceName, GatewayDataTagName>(obj, tagName);
            }
            else
            {
                xml = SerializationHelper.XmlSerialize(obj);
            }

            HardwareModuleBase hardware = obj as HardwareModuleBase;
            if (hardware != null)
            {
                xml.SetAttributeValue("HardwareAddress", hardware.ModuleAddress);
            }
            return xml;
        }

        private static ushort CalculateChecksumIoModule(IoModuleV2Config ioModuleV2Config)
        {
            byte[] checksumData1 = BitConverter.GetBytes(ioModuleV2Config.Data1.ChecksumData1);
            byte[] checksumData2 = BitConverter.GetBytes(ioModuleV2Config.Data2.ChecksumData2);
            if (checksumData1.Length != 2  ||  checksumData2.Length != 2)
            {
                throw new MeldaRoException("Invalid checksum length, checksumData1.Length={0}, checksumData2.Length = {1}",
                    checksumData1.Length, checksumData2.Length);
            }

            byte[] checksumArray = new byte[4];
            Array.Copy(checksumData1, 0, checksumArray, 0, checksumData1.Length);
            Array.Copy(checksumData2, 0, checksumArray, checksumData1.Length, checksumData2.Length);

            return Crc16.ComputeChecksum(checksumArray, checksumArray.Length, 0xFFFF);
        }

        /// <summary>
        /// Serializes from xml to / from gateway object.
        /// </summary>
        /// <typeparam name="TGatewayData">The type of the data for Gateway.</typeparam>
        /// <param name="obj">The obj.</param>
        /// <param name="value">The value.</param>
        private static void XmlDeserializeGateway<TGatewayData>(object obj, XContainer value) where TGatewayData : new()
        {
            GatewayBase<TGatewayData> gateway = obj as GatewayBase<TGatewayData>;
            if (gateway != null)
            {
                XElement element = value.Element(ConfigurationFileTagNames.GatewayData1);
                SerializationHelper.XmlDeserialize(gateway.Data1, element);

                string tagName = ConfigurationFileTagNames.GatewayDataEthernet;
                if (gateway.Data2.GetType().BaseType == typeof(GatewayDeviceConfig))
                {
                    tagName = ConfigurationFileTagNames.GatewayData2;
                }
                XElement element1 = value.Elements().FirstOrDefault(a => a.Name == tagName);
                if (element1 != null)
                {
                    SerializationHelper.XmlDeserialize(gateway.Data2, element1);
                }
            }
        }

        /// <summary>
        /// Serializes from xml to / from gateway object.
        /// </summary>
        /// <typeparam name="TGatewayData">The type of the data for Gateway.</typeparam>
        /// <typeparam name="TGatewayData1">The type of the data1 for Gateway.</typeparam>
        /// <param name="obj">The obj.</param>
        /// <param name="value">The value.</param>
        private static void XmlDeserializeGateway<TGatewayData, TGatewayData1>(object obj, XContainer value)
            where TGatewayData : new()
            where TGatewayData1 : new()
        {
            XmlDeserializeGateway<TGatewayData>(obj, value);
            GatewayBase<TGatewayData, TGatewayData1> gateway = obj as GatewayBase<TGatewayData, TGatewayData1>;
            if (gateway != null)
            {
                XElement element = value.Element(ConfigurationFileTagNames.GatewayDeviceName);
                SerializationHelper.XmlDeserialize(gateway.Data3, element);
            }
        }

        /// <summary>
        /// Serializes from xml to / from gateway object.
        /// </summary>
        /// <typeparam name="TGatewayData">The type of the data for Gateway.</typeparam>
        /// <typeparam name="TGatewayData1">The type of the data1 for Gateway.</typeparam>
        /// <typeparam name="TGatewayData2">The type of the data2 for Gateway.</typeparam>
        /// <param name="obj">The obj.</param>
        /// <param name="value">The value.</param>
        private static void XmlDeserializeGateway<TGatewayData, TGatewayData1, TGatewayData2>(object obj, XContainer value)
            where TGatewayData : new()
            where TGatewayData1 : new()
            where TGatewayData2 : new()
        {
            XmlDeserializeGateway<TGatewayData, TGatewayData1>(obj, value);

            GatewayBase<TGatewayData, TGatewayData1, TGatewayData2> gateway =
                obj as GatewayBase<TGatewayData, TGatewayData1, TGatewayData2>;
            if (gateway != null)
            {
                XElement element = value.Element(ConfigurationFileTagNames.GatewayTagName);
                SerializationHelper.XmlDeserialize(gateway.Data4, element);
            }
        }

        /// <summary>
        /// Serializes from gateway object to / from xml.
        /// </summary>
        /// <typeparam name="TGatewayData">The type of the data for Gateway.</typeparam>
        /// <param name="obj">The obj.</param>
        /// <param name="xmlTagName">Name of the XML tag.</param>
        /// <returns></returns>
        private static XElement XmlSerializeGateway<TGatewayData>(object obj, string xmlTagName) where TGatewayData : new()
        {
            GatewayBase<TGatewayData> gateway = obj as GatewayBase<TGatewayData>;
            if (gateway != null)
            {
                XElement data1 = SerializationHelper.XmlSerialize(gateway.Data1);
                XElement data2 = SerializationHelper.XmlSerialize(gateway.Data2);
                XElement sdo757 = SerializationHelper.XmlSerialize(gateway.Mapping34);

                return new XElement(xmlTagName, data1, data2, sdo757);
            }
            throw new MeldaRoException("Invalid gateway object: {0}!", obj);
        }

        /// <summary>
        /// Serializes from gateway object to / from xml.
        /// </summary>
        /// <typeparam name="TGatewayData">The type of the data for Gateway.</typeparam>
        /// <param name="obj">The obj.</param>
        /// <param name="xmlTagName">Name of the XML tag.</param>
        /// <returns></returns>
        private static XElement XmlSerializeGatewayWithoutSDO104<TGatewayData>(object obj, string xmlTagName) where TGatewayData : new()
        {
            GatewayBase<TGatewayData> gateway = obj as GatewayBase<TGatewayData>;
            if (gateway != null)
            {
                XElement data1 = SerializationHelper.XmlSerialize(gateway.Data1);
                XElement data2 = SerializationHelper.XmlSerialize(gateway.Data2);

                return new XElement(xmlTagName, data1, data2);
            }
            throw new MeldaRoException("Invalid gateway object: {0}!", obj);
        }

        /// <summary>
        /// Serializes from gateway object to / from xml.
        /// </summary>
        /// <typeparam name="TGatewayData">The type of the data for Gateway.</typeparam>
        /// <typeparam name="TGatewayData2">The type of the data2 for Gateway.</typeparam>
        /// <param name="obj">The obj.</param>
        /// <param name="xmlTagName">Name of the XML tag.</param>
        /// <returns></returns>
        private static XElement XmlSerializeGateway<TGatewayData, TGatewayData2>(object obj, string xmlTagName)
            where TGatewayData : new()
            where TGatewayData2 : new()
        {
            XElement xml = XmlSerializeGatewayWithoutSDO104<TGatewayData>(obj, xmlTagName);

            GatewayBase<TGatewayData, TGatewayData2> gateway = obj as GatewayBase<TGatewayData, TGatewayData2>;
            if (gateway != null)
            {
                XElement data3 = SerializationHelper.XmlSerialize(gateway.Data3);
                xml.Add(data3);


                return xml;
            }
            throw new MeldaRoException("Invalid gateway object: {0}!", obj);
        }

        /// <summary>
        /// Serializes from gateway object to / from xml.
        /// </summary>
        /// <typeparam name="TGatewayData">The type of the data for Gateway.</typeparam>
        /// <typeparam name="TGatewayData2">The type of the data2 for Gateway.</typeparam>
        /// <typeparam name="TGatewayData3">The type of the data3 for Gateway.</typeparam>
        /// <param name="obj">The obj.</param>
        /// <param name="xmlTagName">Name of the XML tag.</param>
        /// <returns></returns>
        private static XElement XmlSerializeGateway<TGatewayData, TGatewayData2, TGatewayData3>(object obj, string xmlTagName)
            where TGatewayData : new()
            where TGatewayData2 : new()
            where TGatewayData3 : new()
        {
            XElement xml = XmlSerializeGateway<TGatewayData, TGatewayData2>(obj, xmlTagName);

            GatewayBase<TGatewayData, TGatewayData2, TGatewayData3> gateway = obj as GatewayBase<TGatewayData, TGatewayData2, TGatewayData3>;
            if (gateway != null)
            {
                XElement data4 = SerializationHelper.XmlSerialize(gateway.Data4);
                xml.Add(data4);

                return xml;
            }
            throw new MeldaRoException("Invalid gateway object: {0}!", obj);
        }
    }
}
