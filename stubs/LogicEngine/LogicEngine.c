/*
 * Stand-in for LogicEngine.<version>.dll, the safety controller's logic firmware built for the PC, which
 * 012 NativeMethods' LogicEngine loads for the CPU's version ("V1", "V1.1"). It is a device's code and is not
 * rebuilt here: this plain stand-in exports the functions LogicEngine binds, keeps the inputs that are set,
 * reports each change through the port-state callback and answers it in GetPortState. It evaluates no function
 * block and no IO mapping. LOGIC_MAJOR/LOGIC_MINOR give the version it reports.
 */
#ifdef _WIN32
#define EXPORT __declspec(dllexport)
#define CALLBACK_CC __stdcall
#else
#define EXPORT
#define CALLBACK_CC
#endif

#ifndef LOGIC_MAJOR
#define LOGIC_MAJOR 1
#endif
#ifndef LOGIC_MINOR
#define LOGIC_MINOR 0
#endif

#define MAX_PORTS 4096
#define FUNCTION_BLOCK_CYCLE 5

typedef struct { unsigned int Major; unsigned int Minor; } LogicVersionInfo;
typedef void (CALLBACK_CC *ErrorReport)(unsigned int errorNumber, unsigned int details);
typedef void (CALLBACK_CC *PortStateChanged)(int type, unsigned int number, unsigned int index, int isActive);
typedef struct { int type; unsigned int number; unsigned int index; int isActive; } Port;

static ErrorReport errorReport;
static PortStateChanged portStateChanged;
static Port ports[MAX_PORTS];
static int portCount;

static Port *FindPort(int type, unsigned int number, unsigned int index)
{
    for (int i = 0; i < portCount; i++)
        if (ports[i].type == type && ports[i].number == number && ports[i].index == index)
            return &ports[i];
    return 0;
}

EXPORT void GetLogicEngineVersion(LogicVersionInfo *pLogic)
{
    pLogic->Major = LOGIC_MAJOR;
    pLogic->Minor = LOGIC_MINOR;
}

EXPORT void Init(ErrorReport errorFunction, PortStateChanged portStateChangedFunction, int isVerified)
{
    errorReport = errorFunction;
    portStateChanged = portStateChangedFunction;
    portCount = 0;
}

EXPORT void Deinit(void)
{
    errorReport = 0;
    portStateChanged = 0;
    portCount = 0;
}

EXPORT void AddFunctionBlock(const unsigned char *pConfigData)
{
}

EXPORT void AddIoMapping(const unsigned char *pBitMappingData)
{
}

EXPORT void Process(unsigned int simTime)
{
}

EXPORT void SetInput(int type, unsigned int number, unsigned int index, int isActive)
{
    Port *port = FindPort(type, number, index);
    if (port == 0 && portCount < MAX_PORTS)
    {
        port = &ports[portCount++];
        port->type = type;
        port->number = number;
        port->index = index;
        port->isActive = 0;
    }
    if (port == 0 || (port->isActive != 0) == (isActive != 0))
        return;
    port->isActive = isActive != 0;
    if (portStateChanged)
        portStateChanged(type, number, index, port->isActive);
}

EXPORT unsigned char GetPortState(int type, unsigned int number, unsigned int index)
{
    Port *port = FindPort(type, number, index);
    return port != 0 && port->isActive;
}

/* No function block is evaluated: only the cycle itself takes time, so every block's share of it is 0. */
EXPORT unsigned int GetFunctionBlockExecutionTime(int functionBlockType)
{
    return functionBlockType == FUNCTION_BLOCK_CYCLE ? 1 : 0;
}
