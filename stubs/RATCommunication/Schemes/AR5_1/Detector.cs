/*
 * Stand-in: the state of the one simulated detector that the stand-in CommunicationProvider
 * answers for, read from Detector.xml beside the program. Each Channel holds the readings of
 * connections 0, 1 and 2 in that order; each Time is one stored measurement.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using RATCommunication.Device;

namespace RATCommunication.Schemes.AR5_1
{
    public class Detector
    {
        public string SerialNumber;
        public short FirmwareVersion;
        public float BatteryVoltage;
        public short GSMSignalStrength;
        public byte CommunicationInterface;
        public CommunicationMode CommunicationMode;
        public ResultsManagmentStrategy ResultsManagmentStrategy;
        public LEDSignalisationStrategy LEDSignalisationStrategy;
        public string ServerAddress;
        public string ServerPhoneNumber;
        public short SimPinCode;
        public string ApnAddress;
        [XmlElement(DataType = "hexBinary")]
        public byte[] MeasurementSchedule;
        [XmlArrayItem("Channel")]
        public List<DetectorChannel> Channels;
        [XmlArrayItem("Time")]
        public List<DateTime> Measurements;
    }

    public class DetectorChannel
    {
        public bool IsEnabled;
        public byte ResistanceConfig;
        public byte VoltageConfig;
        public float TopR1Limit;
        public float TopR2Limit;
        public float TopRcLimit;
        [XmlArrayItem("Reading")]
        public List<LineReading> Readings;
    }

    public class LineReading
    {
        public float Voltage;
        public float ResistancePositive;
        public float ResistanceNegative;
    }
}
