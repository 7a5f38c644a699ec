/*
 * Generic base for gateway hardware modules, layered so that a gateway holds one, two or three
 * type-specific data sections after the shared GatewayData1 and the mapping. Each level's
 * constructor runs the previous one first, then creates its own section through the new()
 * constraint, so every section is non-null after construction.
 */
using MeldaRo.ProjectConfiguration.Target.Hardware;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Gateway
{
    public abstract class GatewayBase<TGatewayData> : HardwareModuleBase, IGatewayConfig where TGatewayData : new()
    {
        protected GatewayBase(GatewayMapping34 mapping34)
        {
            Data1 = new GatewayData1();
            Data2 = new TGatewayData();
            // The mapping is kept by reference. Concrete gateways pass the static
            // GatewayMapping34.Default, so they all share that one instance, and editing its
            // fields changes it for every gateway.
            Mapping34 = mapping34;
        }

        [SerializationMember(0, 0)] public GatewayData1 Data1 { get; set; }

        [SerializationMember(1, 0)] public TGatewayData Data2 { get; set; }
        [SerializationMember(2, 0)] public GatewayMapping34 Mapping34 { get; set; }
    }

    public abstract class GatewayBase<TGatewayData, TGatewayData2> : GatewayBase<TGatewayData>
        where TGatewayData : new()
        where TGatewayData2 : new()
    {
        protected GatewayBase(GatewayMapping34 mapping34) : base(mapping34)
        {
            Data3 = new TGatewayData2();
        }

        [SerializationMember(3, 0)] public TGatewayData2 Data3 { get; set; }
    }

    public abstract class GatewayBase<TGatewayData, TGatewayData2, TGatewayData3> : GatewayBase<TGatewayData, TGatewayData2>
        where TGatewayData : new()
        where TGatewayData2 : new()
        where TGatewayData3 : new()
    {
        protected GatewayBase(GatewayMapping34 mapping34) : base(mapping34)
        {
            Data4 = new TGatewayData3();
        }

        [SerializationMember(4, 0)] public TGatewayData3 Data4 { get; set; }
    }
}
