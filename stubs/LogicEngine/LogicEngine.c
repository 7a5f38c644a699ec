/*
 * Stand-in for LogicEngine.<version>.dll, the safety controller's logic firmware built for the PC, which
 * 012 NativeMethods' LogicEngine loads for the CPU's version ("V1", "V1.1"). It is a device's code and is not
 * rebuilt here: this plain stand-in exports the functions LogicEngine binds, keeps the inputs that are set,
 * reports each change through the port-state callback and answers it in GetPortState. Process evaluates the plain
 * boolean blocks (AND, OR, XOR, NOT) in the order they were added, then copies the output mappings; the outputs of
 * every other block type stay off. The bytes are the project's own (017's target classes as 019 writes them):
 * a block is 40 bytes, its type (16 bits), for AND and OR the number of inputs (8 bits, 8 padding), the output
 * negation mask (16 bits), then its input pins of 3 bytes (index, bit + invert << 4, IO type); the n-th block
 * added writes its outputs to Temporary n (Temporary2 n - 256), as the compiler numbers them. An output mapping is
 * 6 bytes, the source pin (IO type, index, bit), then the destination pin. GetFunctionBlockExecutionTime answers a
 * block's time from its type (the stand-in's own scale: the simplest blocks as much as the pulse generator, Cycle,
 * bigger blocks more). LOGIC_MAJOR/LOGIC_MINOR give the version it reports.
 */
#include <string.h>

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
#define MAX_BLOCKS 1024
#define MAX_MAPPINGS 4096
#define BLOCK_SIZE 40
#define MAPPING_SIZE 6
#define FUNCTION_BLOCK_AND 1
#define FUNCTION_BLOCK_OR 2
#define FUNCTION_BLOCK_XOR 3
#define FUNCTION_BLOCK_NOT 4
#define FUNCTION_BLOCK_CYCLE 5
#define IO_TEMPORARY 30

typedef struct { unsigned int Major; unsigned int Minor; } LogicVersionInfo;
typedef void (CALLBACK_CC *ErrorReport)(unsigned int errorNumber, unsigned int details);
typedef void (CALLBACK_CC *PortStateChanged)(int type, unsigned int number, unsigned int index, int isActive);
typedef struct { int type; unsigned int number; unsigned int index; int isActive; } Port;

static ErrorReport errorReport;
static PortStateChanged portStateChanged;
static Port ports[MAX_PORTS];
static int portCount;
static unsigned char blocks[MAX_BLOCKS][BLOCK_SIZE];
static int blockCount;
static unsigned char mappings[MAX_MAPPINGS][MAPPING_SIZE];
static int mappingCount;

static Port *FindPort(int type, unsigned int number, unsigned int index)
{
    for (int i = 0; i < portCount; i++)
        if (ports[i].type == type && ports[i].number == number && ports[i].index == index)
            return &ports[i];
    return 0;
}

static void SetPort(int type, unsigned int number, unsigned int index, int isActive)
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

/* A block's input pin: 3 bytes, index, bit (4 bits) + invert (1 bit), IO type (6 bits); IO type 0 is unused. */
static int PinState(const unsigned char *pin)
{
    Port *port = FindPort(pin[2] & 0x3F, pin[0], pin[1] & 0x0F);
    return (port != 0 && port->isActive) != ((pin[1] & 0x10) != 0);
}

static void EvaluateBlock(int number, const unsigned char *block)
{
    int type = block[0] | block[1] << 8;
    int hasCount = type == FUNCTION_BLOCK_AND || type == FUNCTION_BLOCK_OR;
    const unsigned char *pins = block + (hasCount ? 6 : 4);
    int negate = hasCount ? block[4] | block[5] << 8 : block[2] | block[3] << 8;
    int count = type == FUNCTION_BLOCK_XOR ? 2 : type == FUNCTION_BLOCK_NOT ? 1 : hasCount ? block[2] : 0;
    int result = type == FUNCTION_BLOCK_AND;
    for (int i = 0; i < count; i++)
    {
        if ((pins[i * 3 + 2] & 0x3F) == 0)
            continue;
        int state = PinState(pins + i * 3);
        if (type == FUNCTION_BLOCK_AND)
            result = result && state;
        else if (type == FUNCTION_BLOCK_XOR)
            result = result != state;
        else
            result = result || state;
    }
    if (type == FUNCTION_BLOCK_NOT)
        result = !result;
    if (count == 0)
        result = 0;
    else if (negate & 1)
        result = !result;
    SetPort(number < 256 ? IO_TEMPORARY : IO_TEMPORARY + 1, number % 256, 0, result);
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
    blockCount = 0;
    mappingCount = 0;
}

EXPORT void Deinit(void)
{
    errorReport = 0;
    portStateChanged = 0;
    portCount = 0;
    blockCount = 0;
    mappingCount = 0;
}

EXPORT void AddFunctionBlock(const unsigned char *pConfigData)
{
    if (blockCount < MAX_BLOCKS)
        memcpy(blocks[blockCount++], pConfigData, BLOCK_SIZE);
}

EXPORT void AddIoMapping(const unsigned char *pBitMappingData)
{
    if (mappingCount < MAX_MAPPINGS)
        memcpy(mappings[mappingCount++], pBitMappingData, MAPPING_SIZE);
}

EXPORT void Process(unsigned int simTime)
{
    for (int i = 0; i < blockCount; i++)
        EvaluateBlock(i, blocks[i]);
    for (int i = 0; i < mappingCount; i++)
    {
        Port *source = FindPort(mappings[i][0], mappings[i][1], mappings[i][2]);
        SetPort(mappings[i][3], mappings[i][4], mappings[i][5], source != 0 && source->isActive);
    }
}

EXPORT void SetInput(int type, unsigned int number, unsigned int index, int isActive)
{
    SetPort(type, number, index, isActive);
}

EXPORT unsigned char GetPortState(int type, unsigned int number, unsigned int index)
{
    Port *port = FindPort(type, number, index);
    return port != 0 && port->isActive;
}

/* A block's execution time by its type, in the stand-in's own units (the device's figures are not known here): the
 * plain boolean blocks and the pulse generator (Cycle) 10; flip-flops, timers, counters, coders, switches and the
 * other small blocks 20; the monitors (contacts, valves, channels, selector, overrun, two-hand, fast shut-off) 30;
 * muting, presses and speed and standstill monitoring 50; a group (Empty) and an unknown type take none. */
static const unsigned char executionTimes[] = { 0, 10, 10, 10, 10, 10, 20, 50, 20, 20, 20, 20, 20, 20, 20, 0, 30, 30,
    30, 30, 20, 20, 30, 30, 30, 20, 30, 20, 20, 20, 50, 50, 50, 50, 50, 50, 50, 50, 50, 50, 50 };

EXPORT unsigned int GetFunctionBlockExecutionTime(int functionBlockType)
{
    return functionBlockType >= 0 && functionBlockType < (int)sizeof executionTimes ? executionTimes[functionBlockType] : 0;
}
