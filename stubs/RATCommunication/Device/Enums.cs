/*
 * Stand-in for the device library's enums, with the members that the program names.
 */
namespace RATCommunication.Device
{
    public enum CommunicationMode
    {
        Continuous = 0,
        Periodic
    }

    public enum ResultsManagmentStrategy
    {
        SendAfterTests = 0,
        SendOnError,
        StoreInMemory
    }

    public enum LEDSignalisationStrategy
    {
        NoLED = 0,
        AutoReset,
        ManualReset
    }
}
