/*
 * Stand-in for the device library's interfaces: the detector maker's RATCommunication library is
 * not served by any registry, so these hold only the members that the program and the stand-in
 * CommunicationProvider read or write.
 */
using System;
using System.IO;

namespace RATCommunication.Device
{
    public interface IDeviceStatus
    {
        float BatteryVoltage { get; set; }
        short FirmwareVersion { get; set; }
        short GSMSignalStrength { get; set; }
        string SerialNumber { get; set; }
    }

    public interface IDeviceInformation
    {
        byte ChannelCount { get; set; }
        byte CommunicationInterface { get; set; }
        CommunicationMode CommunicationMode { get; set; }
        LEDSignalisationStrategy LEDSignalisationStrategy { get; set; }
        byte[] MeasurementSchedule { get; set; }
        ResultsManagmentStrategy ResultsManagmentStrategy { get; set; }
        string SerialNumber { get; set; }
        string ServerAddress { get; set; }
        string ServerPhoneNumber { get; set; }
        short SimPinCode { get; set; }
        string ApnAddress { get; set; }
    }

    public interface IChannelConfiguration
    {
        byte ChannelNumber { get; set; }
        bool IsEnabled { get; set; }
        byte ResistanceConfig { get; set; }
        byte VoltageConfig { get; set; }
        float TopR1Limit { get; set; }
        float TopR2Limit { get; set; }
        float TopRcLimit { get; set; }
    }

    public interface IChannelMeasurementStorageData
    {
        byte ChannelNumber { get; set; }
        float ContinuityVoltage { get; set; }
        float ContinuityResistancePositive { get; set; }
        float ContinuityResistanceNegative { get; set; }
        float InsulationVoltage1 { get; set; }
        float InsulationResistance1Positive { get; set; }
        float InsulationResistance1Negative { get; set; }
        float InsulationVoltage2 { get; set; }
        float InsulationResistance2Positive { get; set; }
        float InsulationResistance2Negative { get; set; }
        DateTime MeasurementDate { get; set; }
    }

    public interface IMeasurementStorageInformation
    {
        int MeasurementCount { get; set; }
    }

    public interface IVoltageMeasurementConfiguration
    {
        byte Channel { get; set; }
        byte Connections { get; set; }
    }

    public interface IVoltageMeasurementResult
    {
        float Voltage { get; set; }
    }

    public interface IResistanceMeasurementConfiguration
    {
        byte Channel { get; set; }
        byte Connections { get; set; }
    }

    public interface IResistanceMeasurementResult
    {
        float ResistanceNegative { get; set; }
        float ResistancePositive { get; set; }
    }

    public interface IUpdateInformation
    {
        MemoryStream DataStream { get; }
        int Progress { get; set; }
        short CurrentFirmware { get; }
    }

    public interface IBootloaderUpdateInformation
    {
        MemoryStream DataStream { get; }
        int Progress { get; set; }
    }
}
