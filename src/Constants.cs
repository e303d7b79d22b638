/*
 * Enumerations for link type, turn direction, display mode and event boundary.
 */
namespace MileNor
{
    public enum COMMS_TYPE { RS232, USB };
    public enum Turn_Direction { RIGHT, LEFT, BOTH };
    public enum DebugShow { Show, Debug };
    public enum eType { start, end }
}
