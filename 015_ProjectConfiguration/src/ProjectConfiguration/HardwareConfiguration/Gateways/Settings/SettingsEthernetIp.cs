/*
 * Configures an EtherNet/IP gateway from send and receive register sets built on the target
 * configuration's Data2, with each register's tag file name bound to an entry of Data4.Name. The
 * constructor fills per-register assembly and byte labels from three parallel tables, builds
 * InfoRegisters for display by mixing send registers with fixed descriptive rows, and applies
 * default switches. SetToDefault resets tag file names to OutDataSetN and InDataSetN within one
 * undo collection.
 */
using System.Collections.Generic;
using MeldaRo.ProjectConfiguration.Resources;
using MeldaRo.ProjectConfiguration.Target.Gateway;
using MeldaRo.Tools;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Undo;

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways.Settings
{
    [UserControlView("MeldaRo.Gui.GatewayViews.EthernetIpSettingsView, Gui")]
    public sealed class SettingsEthernetIp : GatewaySettings<SettingsEthernetIp.EthernetIpRegister>
    {
        /// <summary>
        /// The three tables are parallel and indexed with send registers first, then receive
        /// registers offset by the send count, so together they need at least as many entries as
        /// both sets hold.
        /// </summary>
        [NotNull]
        private static readonly string[] AssemblyByteNames = 
        {
            "0..66",
            "-",
            "0..111",
            "-",
            "0..49",
            "10..49",
            "20..49",
            "30..49",
            "40..49"
        };

        [NotNull]
        private static readonly string[] AssemblyInstance =
        {
            "57", "-", "167", "-", "37", "138", "139", "140", "141"
        };

        [NotNull]
        private static readonly string[] SetByteNames =
        {
            "0..66",
            "0..31",
            "0..59",
            "0..59",
            "0..9",
            "10..19",
            "20..29",
            "30..39",
            "40..49"
        };

        public SettingsEthernetIp([NotNull] GatewayEthernetIpConfig targetConfig)
        {
            SendConfig = new SendEthernetConfig<EthernetIpRegister>(targetConfig.Data2);
            ReceiveConfig = new ReceiveEthernetConfig<EthernetIpRegister>(targetConfig.Data2);

            for (var i = 0; i < SendConfig.Registers.Count; i++)
            {
                // ReSharper disable once InconsistentNaming
                var id = i;
                // Copying i into id gives each closure its own index; send register i reads and
                // writes Data4.Name[i].
                SendConfig.Registers[id].SetTagFileNameRef(new Ref<string>(() => targetConfig.Data4.Name[id].Name, x => targetConfig.Data4.Name[id].Name = x));
            }

            for (var i = 0; i < ReceiveConfig.Registers.Count; i++)
            {
                // ReSharper disable once InconsistentNaming
                var id = i;
                // Receive registers use a fixed offset of 4, so receive register 0 is bound to
                // Data4.Name[4].
                ReceiveConfig.Registers[id].SetTagFileNameRef(new Ref<string>(() => targetConfig.Data4.Name[id + 4].Name, x => targetConfig.Data4.Name[id + 4].Name = x));
            }

            // Rows are send register 0 followed by fixed rows, then send register 2 followed by
            // fixed rows, so at least three send registers are required; fixed rows get no tag
            // reference, so their TagFileName reads empty.
            InfoRegisters = new List<EthernetIpRegister>
            {
                SendConfig.Registers[0],
                new EthernetIpRegister
                {
                    AssemblyName = Resource.ConfigurationEthernetIpDataset1,
                    ByteNameAssembly = "0..49",
                    IsFixedRow = true
                },
                new EthernetIpRegister
                {
                    AssemblyName = Resource.ConfigurationEthernetIpPhysicalInput,
                    ByteNameAssembly = "50..65",
                    IsFixedRow = true
                },
                new EthernetIpRegister
                {
                    AssemblyName = Resource.ConfigurationEthernetIpIOStatus,
                    ByteNameAssembly = "66",
                    IsFixedRow = true
                },
                SendConfig.Registers[2],
                new EthernetIpRegister
                {
                    AssemblyName = Resource.ConfigurationEthernetIpDataset1,
                    ByteNameAssembly = "0..49",
                    IsFixedRow = true
                },
                new EthernetIpRegister
                {
                    AssemblyName = Resource.ConfigurationEthernetIpIOStatus,
                    ByteNameAssembly = "50",
                    IsFixedRow = true
                },
                new EthernetIpRegister
                {
                    AssemblyName = Resource.ConfigurationEthernetIpSystemMode,
                    ByteNameAssembly = "51",
                    IsFixedRow = true
                },
                new EthernetIpRegister
                {
                    AssemblyName = Resource.ConfigurationEthernetIpDataset3,
                    ByteNameAssembly = "52..111",
                    IsFixedRow = true
                }
            };
            
            // Tag names are set only after the references are bound above, since the TagFileName
            // setter dereferences the bound reference.
            for (var i = 0; i < SendConfig.Registers.Count; i++)
            {
                SendConfig.Registers[i].TagFileName = string.Format("OutDataSet{0}", i + 1);
                SendConfig.Registers[i].ByteNameSet = SetByteNames[i];
                SendConfig.Registers[i].AssemblyName = AssemblyInstance[i];
                SendConfig.Registers[i].ByteNameAssembly = AssemblyByteNames[i];
            }

            for (var i = 0; i < ReceiveConfig.Registers.Count; i++)
            {
                ReceiveConfig.Registers[i].TagFileName = string.Format("InDataSet{0}", i + 1);
                // If SendConfig had four registers, receive register 0 would take entry 4: set
                // bytes "0..9", instance "37" and assembly bytes "0..49".
                ReceiveConfig.Registers[i].ByteNameSet = SetByteNames[i + SendConfig.Registers.Count];
                ReceiveConfig.Registers[i].AssemblyName = AssemblyInstance[i + SendConfig.Registers.Count];
                ReceiveConfig.Registers[i].ByteNameAssembly = AssemblyByteNames[i + SendConfig.Registers.Count];
            }
            
            SendConfig.IsDisabled = false;
            // Both sides start enabled with the Gateway initiator rather than Sps, so
            // IsGatewayEnabled and PlcSettingsEnabled start false.
            SendConfig.UpdateInitiator = UpdateInitiators.Gateway;
            SendConfig.UseOnlyOneTag = false;
            SendConfig.EnableCosUpdate = false;
            SendConfig.EnableHeartbeat = true;

            ReceiveConfig.IsDisabled = false;
            ReceiveConfig.UpdateInitiator = UpdateInitiators.Gateway;

            // Registers is the union of both sides, so every send and receive register is made
            // active with a heartbeat rate of 5000.
            foreach (var io in Registers)
            {
                io.IsActive = true;
                io.HeartbeatRate = 5000;
            }

            SetToDefault();
        }


        [NotNull] public List<EthernetIpRegister> InfoRegisters { get; }

        public override void SetToDefault()
        {
            // Only tag file names are reset; the writes happen while one collection from
            // UndoManager.Current is open and it is disposed at the end of the block.
            using (UndoManager.Current.CreateDisposableCollection())
            {
                for (var i = 0; i < SendConfig.Registers.Count; i++)
                {
                    SendConfig.Registers[i].TagFileName = string.Format("OutDataSet{0}", i + 1);
                }

                for (var i = 0; i < ReceiveConfig.Registers.Count; i++)
                {
                    ReceiveConfig.Registers[i].TagFileName = string.Format("InDataSet{0}", i + 1);
                }
            }
        }


        public sealed class EthernetIpRegister : Register
        {
            [CanBeNull] private Ref<string> myTagFileName;
            [NotNull]private string myAssemblyName;

            public bool IsFixedRow { get; set; }
            [NotNull]
            public string AssemblyName
            {
                get
                {
                    // Non-fixed rows insert the stored instance into the
                    // ConfigurationEthernetIpAssembly resource format, e.g. "57" for send register
                    // 0; fixed rows return their text unchanged.
                    if (!IsFixedRow)
                    {
                        return string.Format(Resource.ConfigurationEthernetIpAssembly, myAssemblyName);
                    }
                    return myAssemblyName;
                }
                set
                {
                    myAssemblyName = value;
                }
            }

            [NotNull]
            public string ByteNameAssembly { get; set; }

            [NotNull]
            public string ByteNameSet { get; set; }

            [UsedImplicitly]
            [NotNull]
            public string TagFileName
            {
                get
                {
                    // An unbound register, such as a fixed info row, reads as an empty string.
                    return myTagFileName == null ? string.Empty : myTagFileName.Value;
                }
                set
                {
                    // Setting requires a bound reference from SetTagFileNameRef, because the old
                    // value and the write both go through myTagFileName.
                    this.AddToUndoManager(
                        nameof(TagFileName),
                        myTagFileName.Value,
                        value,
                        () =>
                        {
                            myTagFileName.Value = value;
                            OnPropertyAndProjectCrcChanged(nameof(TagFileName));
                        });
                }
            }

            /// <summary>
            /// Binds the name to external storage through get and set delegates, so the register
            /// holds no copy of the name.
            /// </summary>
            internal void SetTagFileNameRef([NotNull] Ref<string> tagFileName)
            {
                myTagFileName = tagFileName;
            }
        }
    }
}
