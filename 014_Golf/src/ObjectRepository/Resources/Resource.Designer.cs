namespace MeldaRo.ObjectRepository.Resources {
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um einen Member hinzuzufügen oder zu entfernen, bearbeiten Sie die .ResX-Datei und führen Sie dann ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MeldaRo.ObjectRepository.Resources.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
        ///   Ressourcenfallsuchvorgänge, die diese stark typisierten Ressourcenklasse verwenden.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string RepositoryAccumulatedErrorFlag {
            get {
                return ResourceManager.GetString("RepositoryAccumulatedErrorFlag", resourceCulture);
            }
        }
        
        public static string RepositoryAdjustableOffDelayTimer {
            get {
                return ResourceManager.GetString("RepositoryAdjustableOffDelayTimer", resourceCulture);
            }
        }
        
        public static string RepositoryAdjustableOnDelayTimer {
            get {
                return ResourceManager.GetString("RepositoryAdjustableOnDelayTimer", resourceCulture);
            }
        }
        
        public static string RepositoryAnalogModules {
            get {
                return ResourceManager.GetString("RepositoryAnalogModules", resourceCulture);
            }
        }
        
        public static string RepositoryAnalogModuleSac4 {
            get {
                return ResourceManager.GetString("RepositoryAnalogModuleSac4", resourceCulture);
            }
        }
        
        public static string RepositoryAnalogModuleSacp22 {
            get {
                return ResourceManager.GetString("RepositoryAnalogModuleSacp22", resourceCulture);
            }
        }
        
        public static string RepositoryAnalogModuleSap4 {
            get {
                return ResourceManager.GetString("RepositoryAnalogModuleSap4", resourceCulture);
            }
        }
        
        public static string RepositoryAnalogSensors {
            get {
                return ResourceManager.GetString("RepositoryAnalogSensors", resourceCulture);
            }
        }
        
        public static string RepositoryAnd {
            get {
                return ResourceManager.GetString("RepositoryAnd", resourceCulture);
            }
        }
        
        public static string RepositoryApplication {
            get {
                return ResourceManager.GetString("RepositoryApplication", resourceCulture);
            }
        }
        
        public static string RepositoryBinaryDecoder {
            get {
                return ResourceManager.GetString("RepositoryBinaryDecoder", resourceCulture);
            }
        }
        
        public static string RepositoryBinaryEncoder {
            get {
                return ResourceManager.GetString("RepositoryBinaryEncoder", resourceCulture);
            }
        }
        
        public static string RepositoryCapabilityAnalogModule {
            get {
                return ResourceManager.GetString("RepositoryCapabilityAnalogModule", resourceCulture);
            }
        }
        
        public static string RepositoryCapabilityAnalogPowerIN {
            get {
                return ResourceManager.GetString("RepositoryCapabilityAnalogPowerIN", resourceCulture);
            }
        }
        
        public static string RepositoryCapabilityAnalogTemperatureIN {
            get {
                return ResourceManager.GetString("RepositoryCapabilityAnalogTemperatureIN", resourceCulture);
            }
        }
        
        public static string RepositoryCapabilityCANopen {
            get {
                return ResourceManager.GetString("RepositoryCapabilityCANopen", resourceCulture);
            }
        }
        
        public static string RepositoryCapabilityDIOModule {
            get {
                return ResourceManager.GetString("RepositoryCapabilityDIOModule", resourceCulture);
            }
        }
        
        public static string RepositoryCapabilityEtherCAT {
            get {
                return ResourceManager.GetString("RepositoryCapabilityEtherCAT", resourceCulture);
            }
        }
        
        public static string RepositoryCapabilityEtherCATModule {
            get {
                return ResourceManager.GetString("RepositoryCapabilityEtherCATModule", resourceCulture);
            }
        }
        
        public static string RepositoryCapabilityEthernet {
            get {
                return ResourceManager.GetString("RepositoryCapabilityEthernet", resourceCulture);
            }
        }
        
        public static string RepositoryCapabilityEthernetIP {
            get {
                return ResourceManager.GetString("RepositoryCapabilityEthernetIP", resourceCulture);
            }
        }
        
        public static string RepositoryCapabilityModbus {
            get {
                return ResourceManager.GetString("RepositoryCapabilityModbus", resourceCulture);
            }
        }
        
        public static string RepositoryCapabilityMotion {
            get {
                return ResourceManager.GetString("RepositoryCapabilityMotion", resourceCulture);
            }
        }
        
        public static string RepositoryCapabilityMotionIN {
            get {
                return ResourceManager.GetString("RepositoryCapabilityMotionIN", resourceCulture);
            }
        }
        
        public static string RepositoryCapabilityPress {
            get {
                return ResourceManager.GetString("RepositoryCapabilityPress", resourceCulture);
            }
        }
        
        public static string RepositoryCapabilityProfibus {
            get {
                return ResourceManager.GetString("RepositoryCapabilityProfibus", resourceCulture);
            }
        }
        
        public static string RepositoryCapabilityProfinet {
            get {
                return ResourceManager.GetString("RepositoryCapabilityProfinet", resourceCulture);
            }
        }
        
        public static string RepositoryCapabilitySafeIN {
            get {
                return ResourceManager.GetString("RepositoryCapabilitySafeIN", resourceCulture);
            }
        }
        
        public static string RepositoryCapabilitySafeOUT {
            get {
                return ResourceManager.GetString("RepositoryCapabilitySafeOUT", resourceCulture);
            }
        }
        
        public static string RepositoryCapabilityStandStill {
            get {
                return ResourceManager.GetString("RepositoryCapabilityStandStill", resourceCulture);
            }
        }
        
        public static string RepositoryCapabilityUnsafeIN {
            get {
                return ResourceManager.GetString("RepositoryCapabilityUnsafeIN", resourceCulture);
            }
        }
        
        public static string RepositoryCapabilityUnsafeOUT {
            get {
                return ResourceManager.GetString("RepositoryCapabilityUnsafeOUT", resourceCulture);
            }
        }
        
        public static string RepositoryClockGenerator {
            get {
                return ResourceManager.GetString("RepositoryClockGenerator", resourceCulture);
            }
        }
        
        public static string RepositoryContactsRestart {
            get {
                return ResourceManager.GetString("RepositoryContactsRestart", resourceCulture);
            }
        }
        
        public static string RepositoryContactsUnsafeIO {
            get {
                return ResourceManager.GetString("RepositoryContactsUnsafeIO", resourceCulture);
            }
        }
        
        public static string RepositoryControlDevices {
            get {
                return ResourceManager.GetString("RepositoryControlDevices", resourceCulture);
            }
        }
        
        public static string RepositoryCpu {
            get {
                return ResourceManager.GetString("RepositoryCpu", resourceCulture);
            }
        }
        
        public static string RepositoryCPU_COP1 {
            get {
                return ResourceManager.GetString("RepositoryCPU_COP1", resourceCulture);
            }
        }
        
        public static string RepositoryCPU_COP1_P {
            get {
                return ResourceManager.GetString("RepositoryCPU_COP1-P", resourceCulture);
            }
        }
        
        public static string RepositoryCPU_COP2_EN {
            get {
                return ResourceManager.GetString("RepositoryCPU_COP2-EN", resourceCulture);
            }
        }
        
        public static string RepositoryCPU_COP2_EN_P {
            get {
                return ResourceManager.GetString("RepositoryCPU_COP2-EN-P", resourceCulture);
            }
        }
        
        public static string RepositoryCPU_COP2_ENI {
            get {
                return ResourceManager.GetString("RepositoryCPU_COP2-ENI", resourceCulture);
            }
        }
        
        public static string RepositoryCPU_COP2_ENI_P {
            get {
                return ResourceManager.GetString("RepositoryCPU_COP2-ENI-P", resourceCulture);
            }
        }
        
        public static string RepositoryCpuBase {
            get {
                return ResourceManager.GetString("RepositoryCpuBase", resourceCulture);
            }
        }
        
        public static string RepositoryCpuModule {
            get {
                return ResourceManager.GetString("RepositoryCpuModule", resourceCulture);
            }
        }
        
        public static string RepositoryCpuVersionA {
            get {
                return ResourceManager.GetString("RepositoryCpuVersionA", resourceCulture);
            }
        }
        
        public static string RepositoryCpuVersionB {
            get {
                return ResourceManager.GetString("RepositoryCpuVersionB", resourceCulture);
            }
        }
        
        public static string RepositoryCpuVersionC {
            get {
                return ResourceManager.GetString("RepositoryCpuVersionC", resourceCulture);
            }
        }
        
        public static string RepositoryCpuVersionD {
            get {
                return ResourceManager.GetString("RepositoryCpuVersionD", resourceCulture);
            }
        }
        
        public static string RepositoryCpuVersionE {
            get {
                return ResourceManager.GetString("RepositoryCpuVersionE", resourceCulture);
            }
        }
        
        public static string RepositoryCrossMutingOneWay {
            get {
                return ResourceManager.GetString("RepositoryCrossMutingOneWay", resourceCulture);
            }
        }
        
        public static string RepositoryCrossMutingTwoWay {
            get {
                return ResourceManager.GetString("RepositoryCrossMutingTwoWay", resourceCulture);
            }
        }
        
        public static string RepositoryCustomElement {
            get {
                return ResourceManager.GetString("RepositoryCustomElement", resourceCulture);
            }
        }
        
        public static string RepositoryDualChannel {
            get {
                return ResourceManager.GetString("RepositoryDualChannel", resourceCulture);
            }
        }
        
        public static string RepositoryDualChannelComplementary {
            get {
                return ResourceManager.GetString("RepositoryDualChannelComplementary", resourceCulture);
            }
        }
        
        public static string RepositoryDualChannelFunction {
            get {
                return ResourceManager.GetString("RepositoryDualChannelFunction", resourceCulture);
            }
        }
        
        public static string RepositoryDualChannelMonitoring {
            get {
                return ResourceManager.GetString("RepositoryDualChannelMonitoring", resourceCulture);
            }
        }
        
        public static string RepositoryDualChannelNC {
            get {
                return ResourceManager.GetString("RepositoryDualChannelNC", resourceCulture);
            }
        }
        
        public static string RepositoryDualChannelNCNO {
            get {
                return ResourceManager.GetString("RepositoryDualChannelNCNO", resourceCulture);
            }
        }
        
        public static string RepositoryDualChannelNO {
            get {
                return ResourceManager.GetString("RepositoryDualChannelNO", resourceCulture);
            }
        }
        
        public static string RepositoryDualChannelOutput {
            get {
                return ResourceManager.GetString("RepositoryDualChannelOutput", resourceCulture);
            }
        }
        
        public static string RepositoryDualChannelShortCircuit {
            get {
                return ResourceManager.GetString("RepositoryDualChannelShortCircuit", resourceCulture);
            }
        }
        
        public static string RepositoryEccentricPressContact {
            get {
                return ResourceManager.GetString("RepositoryEccentricPressContact", resourceCulture);
            }
        }
        
        public static string RepositoryEdgeDetection {
            get {
                return ResourceManager.GetString("RepositoryEdgeDetection", resourceCulture);
            }
        }
        
        public static string RepositoryEDM {
            get {
                return ResourceManager.GetString("RepositoryEDM", resourceCulture);
            }
        }
        
        public static string RepositoryElectricSymbols {
            get {
                return ResourceManager.GetString("RepositoryElectricSymbols", resourceCulture);
            }
        }
        
        public static string RepositoryElectricSymbolsUnsafe {
            get {
                return ResourceManager.GetString("RepositoryElectricSymbolsUnsafe", resourceCulture);
            }
        }
        
        public static string RepositoryEmergencyStop {
            get {
                return ResourceManager.GetString("RepositoryEmergencyStop", resourceCulture);
            }
        }
        
        public static string RepositoryEnablingSwitch {
            get {
                return ResourceManager.GetString("RepositoryEnablingSwitch", resourceCulture);
            }
        }
        
        public static string RepositoryESPE {
            get {
                return ResourceManager.GetString("RepositoryESPE", resourceCulture);
            }
        }
        
        public static string RepositoryEStop {
            get {
                return ResourceManager.GetString("RepositoryEStop", resourceCulture);
            }
        }
        
        public static string RepositoryEventCounterD {
            get {
                return ResourceManager.GetString("RepositoryEventCounterD", resourceCulture);
            }
        }
        
        public static string RepositoryEventCounterU {
            get {
                return ResourceManager.GetString("RepositoryEventCounterU", resourceCulture);
            }
        }
        
        public static string RepositoryEventCounterUD {
            get {
                return ResourceManager.GetString("RepositoryEventCounterUD", resourceCulture);
            }
        }
        
        public static string RepositoryExtended {
            get {
                return ResourceManager.GetString("RepositoryExtended", resourceCulture);
            }
        }
        
        public static string RepositoryExtendedModule {
            get {
                return ResourceManager.GetString("RepositoryExtendedModule", resourceCulture);
            }
        }
        
        public static string RepositoryFailureEvent {
            get {
                return ResourceManager.GetString("RepositoryFailureEvent", resourceCulture);
            }
        }
        
        public static string RepositoryFastShutOff {
            get {
                return ResourceManager.GetString("RepositoryFastShutOff", resourceCulture);
            }
        }
        
        public static string RepositoryFastShutOffBypass {
            get {
                return ResourceManager.GetString("RepositoryFastShutOffBypass", resourceCulture);
            }
        }
        
        public static string RepositoryGateway {
            get {
                return ResourceManager.GetString("RepositoryGateway", resourceCulture);
            }
        }
        
        public static string RepositoryGatewayCanOpen {
            get {
                return ResourceManager.GetString("RepositoryGatewayCanOpen", resourceCulture);
            }
        }
        
        public static string RepositoryGatewayEtherCat {
            get {
                return ResourceManager.GetString("RepositoryGatewayEtherCat", resourceCulture);
            }
        }
        
        public static string RepositoryGatewayEthernetIP {
            get {
                return ResourceManager.GetString("RepositoryGatewayEthernetIP", resourceCulture);
            }
        }
        
        public static string RepositoryGatewayModbus {
            get {
                return ResourceManager.GetString("RepositoryGatewayModbus", resourceCulture);
            }
        }
        
        public static string RepositoryGatewayProfibus {
            get {
                return ResourceManager.GetString("RepositoryGatewayProfibus", resourceCulture);
            }
        }
        
        public static string RepositoryGatewayProfinetIO {
            get {
                return ResourceManager.GetString("RepositoryGatewayProfinetIO", resourceCulture);
            }
        }
        
        public static string RepositoryGraphics {
            get {
                return ResourceManager.GetString("RepositoryGraphics", resourceCulture);
            }
        }
        
        public static string RepositoryIIIA {
            get {
                return ResourceManager.GetString("RepositoryIIIA", resourceCulture);
            }
        }
        
        public static string RepositoryIIIC {
            get {
                return ResourceManager.GetString("RepositoryIIIC", resourceCulture);
            }
        }
        
        public static string RepositoryInductiveSwitch {
            get {
                return ResourceManager.GetString("RepositoryInductiveSwitch", resourceCulture);
            }
        }
        
        public static string RepositoryInductiveSwitchProx {
            get {
                return ResourceManager.GetString("RepositoryInductiveSwitchProx", resourceCulture);
            }
        }
        
        public static string RepositoryInductiveSwitchSerial {
            get {
                return ResourceManager.GetString("RepositoryInductiveSwitchSerial", resourceCulture);
            }
        }
        
        public static string RepositoryInductiveSwitchVersion {
            get {
                return ResourceManager.GetString("RepositoryInductiveSwitchVersion", resourceCulture);
            }
        }
        
        public static string RepositoryInterlock {
            get {
                return ResourceManager.GetString("RepositoryInterlock", resourceCulture);
            }
        }
        
        public static string RepositoryInterlocks {
            get {
                return ResourceManager.GetString("RepositoryInterlocks", resourceCulture);
            }
        }
        
        public static string RepositoryIoModule {
            get {
                return ResourceManager.GetString("RepositoryIoModule", resourceCulture);
            }
        }
        
        public static string RepositoryIoModuleDio {
            get {
                return ResourceManager.GetString("RepositoryIoModuleDio", resourceCulture);
            }
        }
        
        public static string RepositoryIoModuleSdi {
            get {
                return ResourceManager.GetString("RepositoryIoModuleSdi", resourceCulture);
            }
        }
        
        public static string RepositoryIoModuleSdio {
            get {
                return ResourceManager.GetString("RepositoryIoModuleSdio", resourceCulture);
            }
        }
        
        public static string RepositoryJkFlipFlop {
            get {
                return ResourceManager.GetString("RepositoryJkFlipFlop", resourceCulture);
            }
        }
        
        public static string RepositoryLamp {
            get {
                return ResourceManager.GetString("RepositoryLamp", resourceCulture);
            }
        }
        
        public static string RepositoryLanguageSelectionDialogHeader {
            get {
                return ResourceManager.GetString("RepositoryLanguageSelectionDialogHeader", resourceCulture);
            }
        }
        
        public static string RepositoryLanguageSelectionQuestion {
            get {
                return ResourceManager.GetString("RepositoryLanguageSelectionQuestion", resourceCulture);
            }
        }
        
        public static string RepositoryLightCurtainMonitoring {
            get {
                return ResourceManager.GetString("RepositoryLightCurtainMonitoring", resourceCulture);
            }
        }
        
        public static string RepositoryLogGeneratorMessage {
            get {
                return ResourceManager.GetString("RepositoryLogGeneratorMessage", resourceCulture);
            }
        }
        
        public static string RepositoryLogic {
            get {
                return ResourceManager.GetString("RepositoryLogic", resourceCulture);
            }
        }
        
        public static string RepositoryMagneticSwitch {
            get {
                return ResourceManager.GetString("RepositoryMagneticSwitch", resourceCulture);
            }
        }
        
        public static string RepositoryMessageGenerator {
            get {
                return ResourceManager.GetString("RepositoryMessageGenerator", resourceCulture);
            }
        }
        
        public static string RepositoryModeSwitch {
            get {
                return ResourceManager.GetString("RepositoryModeSwitch", resourceCulture);
            }
        }
        
        public static string RepositoryMotion_1Channel {
            get {
                return ResourceManager.GetString("RepositoryMotion_1Channel", resourceCulture);
            }
        }
        
        public static string RepositoryMotion_1ChannelAntivalent {
            get {
                return ResourceManager.GetString("RepositoryMotion_1ChannelAntivalent", resourceCulture);
            }
        }
        
        public static string RepositoryMotion_1ChannelAntivalentEncoder {
            get {
                return ResourceManager.GetString("RepositoryMotion_1ChannelAntivalentEncoder", resourceCulture);
            }
        }
        
        public static string RepositoryMotion_1ChannelEncoder {
            get {
                return ResourceManager.GetString("RepositoryMotion_1ChannelEncoder", resourceCulture);
            }
        }
        
        public static string RepositoryMotion_2Channel {
            get {
                return ResourceManager.GetString("RepositoryMotion_2Channel", resourceCulture);
            }
        }
        
        public static string RepositoryMotion_2ChannelEncoder {
            get {
                return ResourceManager.GetString("RepositoryMotion_2ChannelEncoder", resourceCulture);
            }
        }
        
        public static string RepositoryMotion_4Channel {
            get {
                return ResourceManager.GetString("RepositoryMotion_4Channel", resourceCulture);
            }
        }
        
        public static string RepositoryMotion_4ChannelEncoder {
            get {
                return ResourceManager.GetString("RepositoryMotion_4ChannelEncoder", resourceCulture);
            }
        }
        
        public static string RepositoryMotionMonitoring {
            get {
                return ResourceManager.GetString("RepositoryMotionMonitoring", resourceCulture);
            }
        }
        
        public static string RepositoryMotor {
            get {
                return ResourceManager.GetString("RepositoryMotor", resourceCulture);
            }
        }
        
        public static string RepositoryMotorContactor {
            get {
                return ResourceManager.GetString("RepositoryMotorContactor", resourceCulture);
            }
        }
        
        public static string RepositoryMultiOperator {
            get {
                return ResourceManager.GetString("RepositoryMultiOperator", resourceCulture);
            }
        }
        
        public static string RepositoryMultipleSafetyMats {
            get {
                return ResourceManager.GetString("RepositoryMultipleSafetyMats", resourceCulture);
            }
        }
        
        public static string RepositoryMutingPress {
            get {
                return ResourceManager.GetString("RepositoryMutingPress", resourceCulture);
            }
        }
        
        public static string RepositoryMutingSensor1 {
            get {
                return ResourceManager.GetString("RepositoryMutingSensor1", resourceCulture);
            }
        }
        
        public static string RepositoryMutingSensor2 {
            get {
                return ResourceManager.GetString("RepositoryMutingSensor2", resourceCulture);
            }
        }
        
        public static string RepositoryMutingSensor3 {
            get {
                return ResourceManager.GetString("RepositoryMutingSensor3", resourceCulture);
            }
        }
        
        public static string RepositoryMutingSensor4 {
            get {
                return ResourceManager.GetString("RepositoryMutingSensor4", resourceCulture);
            }
        }
        
        public static string RepositoryMutingSensorName1 {
            get {
                return ResourceManager.GetString("RepositoryMutingSensorName1", resourceCulture);
            }
        }
        
        public static string RepositoryMutingSensorName2 {
            get {
                return ResourceManager.GetString("RepositoryMutingSensorName2", resourceCulture);
            }
        }
        
        public static string RepositoryMutingSensorName3 {
            get {
                return ResourceManager.GetString("RepositoryMutingSensorName3", resourceCulture);
            }
        }
        
        public static string RepositoryMutingSensorName4 {
            get {
                return ResourceManager.GetString("RepositoryMutingSensorName4", resourceCulture);
            }
        }
        
        public static string RepositoryNBreak {
            get {
                return ResourceManager.GetString("RepositoryNBreak", resourceCulture);
            }
        }
        
        public static string RepositoryNonContactSwitches {
            get {
                return ResourceManager.GetString("RepositoryNonContactSwitches", resourceCulture);
            }
        }
        
        public static string RepositoryNot {
            get {
                return ResourceManager.GetString("RepositoryNot", resourceCulture);
            }
        }
        
        public static string RepositoryOffDelayTimer {
            get {
                return ResourceManager.GetString("RepositoryOffDelayTimer", resourceCulture);
            }
        }
        
        public static string RepositoryOnDelayTimer {
            get {
                return ResourceManager.GetString("RepositoryOnDelayTimer", resourceCulture);
            }
        }
        
        public static string RepositoryOr {
            get {
                return ResourceManager.GetString("RepositoryOr", resourceCulture);
            }
        }
        
        public static string RepositoryParallelMuting {
            get {
                return ResourceManager.GetString("RepositoryParallelMuting", resourceCulture);
            }
        }
        
        public static string RepositoryPNPInput {
            get {
                return ResourceManager.GetString("RepositoryPNPInput", resourceCulture);
            }
        }
        
        public static string RepositoryPNPOutput {
            get {
                return ResourceManager.GetString("RepositoryPNPOutput", resourceCulture);
            }
        }
        
        public static string RepositoryPositionSwitch2 {
            get {
                return ResourceManager.GetString("RepositoryPositionSwitch2", resourceCulture);
            }
        }
        
        public static string RepositoryPositionSwitch3 {
            get {
                return ResourceManager.GetString("RepositoryPositionSwitch3", resourceCulture);
            }
        }
        
        public static string RepositoryPowerDualChannel {
            get {
                return ResourceManager.GetString("RepositoryPowerDualChannel", resourceCulture);
            }
        }
        
        public static string RepositoryPowerEncoder {
            get {
                return ResourceManager.GetString("RepositoryPowerEncoder", resourceCulture);
            }
        }
        
        public static string RepositoryPowerSingleChannel {
            get {
                return ResourceManager.GetString("RepositoryPowerSingleChannel", resourceCulture);
            }
        }
        
        public static string RepositoryPress {
            get {
                return ResourceManager.GetString("RepositoryPress", resourceCulture);
            }
        }
        
        public static string RepositoryPressAutomatic {
            get {
                return ResourceManager.GetString("RepositoryPressAutomatic", resourceCulture);
            }
        }
        
        public static string RepositoryPressContact {
            get {
                return ResourceManager.GetString("RepositoryPressContact", resourceCulture);
            }
        }
        
        public static string RepositoryPressCycle {
            get {
                return ResourceManager.GetString("RepositoryPressCycle", resourceCulture);
            }
        }
        
        public static string RepositoryPressSetup {
            get {
                return ResourceManager.GetString("RepositoryPressSetup", resourceCulture);
            }
        }
        
        public static string RepositoryPressSingleStroke {
            get {
                return ResourceManager.GetString("RepositoryPressSingleStroke", resourceCulture);
            }
        }
        
        public static string RepositoryRampDown {
            get {
                return ResourceManager.GetString("RepositoryRampDown", resourceCulture);
            }
        }
        
        public static string RepositoryRemanentMemory {
            get {
                return ResourceManager.GetString("RepositoryRemanentMemory", resourceCulture);
            }
        }
        
        public static string RepositoryReset {
            get {
                return ResourceManager.GetString("RepositoryReset", resourceCulture);
            }
        }
        
        public static string RepositoryResetEDM {
            get {
                return ResourceManager.GetString("RepositoryResetEDM", resourceCulture);
            }
        }
        
        public static string RepositoryRestart {
            get {
                return ResourceManager.GetString("RepositoryRestart", resourceCulture);
            }
        }
        
        public static string RepositoryRobot {
            get {
                return ResourceManager.GetString("RepositoryRobot", resourceCulture);
            }
        }
        
        public static string RepositoryRsFlipFlop {
            get {
                return ResourceManager.GetString("RepositoryRsFlipFlop", resourceCulture);
            }
        }
        
        public static string RepositorySafeSpeedRange {
            get {
                return ResourceManager.GetString("RepositorySafeSpeedRange", resourceCulture);
            }
        }
        
        public static string RepositorySafetyGateMonitoring {
            get {
                return ResourceManager.GetString("RepositorySafetyGateMonitoring", resourceCulture);
            }
        }
        
        public static string RepositorySafetyMat {
            get {
                return ResourceManager.GetString("RepositorySafetyMat", resourceCulture);
            }
        }
        
        public static string RepositorySafetyMats {
            get {
                return ResourceManager.GetString("RepositorySafetyMats", resourceCulture);
            }
        }
        
        public static string RepositorySafetySwitch {
            get {
                return ResourceManager.GetString("RepositorySafetySwitch", resourceCulture);
            }
        }
        
        public static string RepositorySafetySwitches {
            get {
                return ResourceManager.GetString("RepositorySafetySwitches", resourceCulture);
            }
        }
        
        public static string RepositorySensor {
            get {
                return ResourceManager.GetString("RepositorySensor", resourceCulture);
            }
        }
        
        public static string RepositorySensorMuting {
            get {
                return ResourceManager.GetString("RepositorySensorMuting", resourceCulture);
            }
        }
        
        public static string RepositorySequentialMuting {
            get {
                return ResourceManager.GetString("RepositorySequentialMuting", resourceCulture);
            }
        }
        
        public static string RepositorySingleChannel {
            get {
                return ResourceManager.GetString("RepositorySingleChannel", resourceCulture);
            }
        }
        
        public static string RepositorySingleChannelNC {
            get {
                return ResourceManager.GetString("RepositorySingleChannelNC", resourceCulture);
            }
        }
        
        public static string RepositorySingleChannelNO {
            get {
                return ResourceManager.GetString("RepositorySingleChannelNO", resourceCulture);
            }
        }
        
        public static string RepositorySingleChannelNOVersion {
            get {
                return ResourceManager.GetString("RepositorySingleChannelNOVersion", resourceCulture);
            }
        }
        
        public static string RepositorySingleChannelOutput {
            get {
                return ResourceManager.GetString("RepositorySingleChannelOutput", resourceCulture);
            }
        }
        
        public static string RepositorySLBType2 {
            get {
                return ResourceManager.GetString("RepositorySLBType2", resourceCulture);
            }
        }
        
        public static string RepositorySLBType2Version {
            get {
                return ResourceManager.GetString("RepositorySLBType2Version", resourceCulture);
            }
        }
        
        public static string RepositorySLBType4 {
            get {
                return ResourceManager.GetString("RepositorySLBType4", resourceCulture);
            }
        }
        
        public static string RepositorySLBType4Version {
            get {
                return ResourceManager.GetString("RepositorySLBType4Version", resourceCulture);
            }
        }
        
        public static string RepositorySLCType2 {
            get {
                return ResourceManager.GetString("RepositorySLCType2", resourceCulture);
            }
        }
        
        public static string RepositorySLCType2Version {
            get {
                return ResourceManager.GetString("RepositorySLCType2Version", resourceCulture);
            }
        }
        
        public static string RepositorySLCType3 {
            get {
                return ResourceManager.GetString("RepositorySLCType3", resourceCulture);
            }
        }
        
        public static string RepositorySLCType3Version {
            get {
                return ResourceManager.GetString("RepositorySLCType3Version", resourceCulture);
            }
        }
        
        public static string RepositorySLCType4 {
            get {
                return ResourceManager.GetString("RepositorySLCType4", resourceCulture);
            }
        }
        
        public static string RepositorySLCType4Version {
            get {
                return ResourceManager.GetString("RepositorySLCType4Version", resourceCulture);
            }
        }
        
        public static string RepositorySMA011 {
            get {
                return ResourceManager.GetString("RepositorySMA011", resourceCulture);
            }
        }
        
        public static string RepositorySMA011Version {
            get {
                return ResourceManager.GetString("RepositorySMA011Version", resourceCulture);
            }
        }
        
        public static string RepositorySMA012 {
            get {
                return ResourceManager.GetString("RepositorySMA012", resourceCulture);
            }
        }
        
        public static string RepositorySMA012Version {
            get {
                return ResourceManager.GetString("RepositorySMA012Version", resourceCulture);
            }
        }
        
        public static string RepositoryStandStill_SNS4074 {
            get {
                return ResourceManager.GetString("RepositoryStandStill_SNS4074", resourceCulture);
            }
        }
        
        public static string RepositoryStandStillMonitoring {
            get {
                return ResourceManager.GetString("RepositoryStandStillMonitoring", resourceCulture);
            }
        }
        
        public static string RepositoryStart {
            get {
                return ResourceManager.GetString("RepositoryStart", resourceCulture);
            }
        }
        
        public static string RepositoryStop {
            get {
                return ResourceManager.GetString("RepositoryStop", resourceCulture);
            }
        }
        
        public static string RepositoryTemperatureDualChannel2Wire {
            get {
                return ResourceManager.GetString("RepositoryTemperatureDualChannel2Wire", resourceCulture);
            }
        }
        
        public static string RepositoryTemperatureDualChannel3Wire {
            get {
                return ResourceManager.GetString("RepositoryTemperatureDualChannel3Wire", resourceCulture);
            }
        }
        
        public static string RepositoryTemperatureDualChannel4Wire {
            get {
                return ResourceManager.GetString("RepositoryTemperatureDualChannel4Wire", resourceCulture);
            }
        }
        
        public static string RepositoryTemperatureEncoder {
            get {
                return ResourceManager.GetString("RepositoryTemperatureEncoder", resourceCulture);
            }
        }
        
        public static string RepositoryTemperatureSingleChanel2Wire {
            get {
                return ResourceManager.GetString("RepositoryTemperatureSingleChanel2Wire", resourceCulture);
            }
        }
        
        public static string RepositoryTemperatureSingleChanel3Wire {
            get {
                return ResourceManager.GetString("RepositoryTemperatureSingleChanel3Wire", resourceCulture);
            }
        }
        
        public static string RepositoryTemperatureSingleChanel4Wire {
            get {
                return ResourceManager.GetString("RepositoryTemperatureSingleChanel4Wire", resourceCulture);
            }
        }
        
        public static string RepositoryTestable {
            get {
                return ResourceManager.GetString("RepositoryTestable", resourceCulture);
            }
        }
        
        public static string RepositoryTFlipFlop {
            get {
                return ResourceManager.GetString("RepositoryTFlipFlop", resourceCulture);
            }
        }
        
        public static string RepositoryTransponderSwitch {
            get {
                return ResourceManager.GetString("RepositoryTransponderSwitch", resourceCulture);
            }
        }
        
        public static string RepositoryTransponderSwitchVersion {
            get {
                return ResourceManager.GetString("RepositoryTransponderSwitchVersion", resourceCulture);
            }
        }
        
        public static string RepositoryTwoHandControl {
            get {
                return ResourceManager.GetString("RepositoryTwoHandControl", resourceCulture);
            }
        }
        
        public static string RepositoryTwoHandControlA {
            get {
                return ResourceManager.GetString("RepositoryTwoHandControlA", resourceCulture);
            }
        }
        
        public static string RepositoryTwoHandControlC {
            get {
                return ResourceManager.GetString("RepositoryTwoHandControlC", resourceCulture);
            }
        }
        
        public static string RepositoryTwoHandControls {
            get {
                return ResourceManager.GetString("RepositoryTwoHandControls", resourceCulture);
            }
        }
        
        public static string RepositoryTypeGroupCPU {
            get {
                return ResourceManager.GetString("RepositoryTypeGroupCPU", resourceCulture);
            }
        }
        
        public static string RepositoryTypeGroupExtensionModule {
            get {
                return ResourceManager.GetString("RepositoryTypeGroupExtensionModule", resourceCulture);
            }
        }
        
        public static string RepositoryTypeGroupGateway {
            get {
                return ResourceManager.GetString("RepositoryTypeGroupGateway", resourceCulture);
            }
        }
        
        public static string RepositoryTypeGroupIOModule {
            get {
                return ResourceManager.GetString("RepositoryTypeGroupIOModule", resourceCulture);
            }
        }
        
        public static string RepositoryUniversalPressContact {
            get {
                return ResourceManager.GetString("RepositoryUniversalPressContact", resourceCulture);
            }
        }
        
        public static string RepositoryUserModeSwitch {
            get {
                return ResourceManager.GetString("RepositoryUserModeSwitch", resourceCulture);
            }
        }
        
        public static string RepositoryUserSwitches {
            get {
                return ResourceManager.GetString("RepositoryUserSwitches", resourceCulture);
            }
        }
        
        public static string RepositoryV11Version {
            get {
                return ResourceManager.GetString("RepositoryV11Version", resourceCulture);
            }
        }
        
        public static string Repositoryv12 {
            get {
                return ResourceManager.GetString("Repositoryv12", resourceCulture);
            }
        }
        
        public static string Repositoryv12Tested {
            get {
                return ResourceManager.GetString("Repositoryv12Tested", resourceCulture);
            }
        }
        
        public static string Repositoryv13 {
            get {
                return ResourceManager.GetString("Repositoryv13", resourceCulture);
            }
        }
        
        public static string Repositoryv13Tested {
            get {
                return ResourceManager.GetString("Repositoryv13Tested", resourceCulture);
            }
        }
        
        public static string Repositoryv14 {
            get {
                return ResourceManager.GetString("Repositoryv14", resourceCulture);
            }
        }
        
        public static string Repositoryv14Tested {
            get {
                return ResourceManager.GetString("Repositoryv14Tested", resourceCulture);
            }
        }
        
        public static string Repositoryv15 {
            get {
                return ResourceManager.GetString("Repositoryv15", resourceCulture);
            }
        }
        
        public static string Repositoryv16 {
            get {
                return ResourceManager.GetString("Repositoryv16", resourceCulture);
            }
        }
        
        public static string Repositoryv17 {
            get {
                return ResourceManager.GetString("Repositoryv17", resourceCulture);
            }
        }
        
        public static string Repositoryv18 {
            get {
                return ResourceManager.GetString("Repositoryv18", resourceCulture);
            }
        }
        
        public static string RepositoryV1Version {
            get {
                return ResourceManager.GetString("RepositoryV1Version", resourceCulture);
            }
        }
        
        public static string RepositoryV2Version {
            get {
                return ResourceManager.GetString("RepositoryV2Version", resourceCulture);
            }
        }
        
        public static string RepositoryValve {
            get {
                return ResourceManager.GetString("RepositoryValve", resourceCulture);
            }
        }
        
        public static string RepositoryValveMonitoring {
            get {
                return ResourceManager.GetString("RepositoryValveMonitoring", resourceCulture);
            }
        }
        
        public static string RepositoryWire4 {
            get {
                return ResourceManager.GetString("RepositoryWire4", resourceCulture);
            }
        }
        
        public static string RepositoryWireDiodes4 {
            get {
                return ResourceManager.GetString("RepositoryWireDiodes4", resourceCulture);
            }
        }
        
        public static string RepositoryWormGear {
            get {
                return ResourceManager.GetString("RepositoryWormGear", resourceCulture);
            }
        }
        
        public static string RepositoryXor {
            get {
                return ResourceManager.GetString("RepositoryXor", resourceCulture);
            }
        }
    }
}
