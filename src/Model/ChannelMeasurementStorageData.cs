/*
 * Holds one stored measurement record for a single channel as bindable properties. It covers the
 * continuity voltage and its negative and positive resistances, two insulation sets with the same
 * layout, a GPIO status byte, the measurement time, one availability flag per reading and an
 * overall flag. Every setter goes through ObservableObject.SetProperty, which stores the value and
 * raises PropertyChanged under the property's own name only when the value differs, so bound views
 * refresh without extra code. It implements the device library's storage-data interface, so
 * records filled through that interface can go straight to a view. Nothing is computed here; each
 * value is whatever was last assigned.
 */
using System;

using RATCommunication.Device;

namespace DetectorManager.Model
{
    public class ChannelMeasurementStorageData : ObservableObject, IChannelMeasurementStorageData
    {
        #region Properties

        #region IChannelMeasurementStorageData

        /// <summary>
        /// Byte-typed, so a channel number is limited to 0–255, and a new instance reports channel
        /// 0 until it is set.
        /// </summary>
        private byte _channelNumber;
        public byte ChannelNumber
        {
            get { return _channelNumber; }
            set { SetProperty(ref _channelNumber, value); }
        }

        /// <summary>
        /// Like every float in this class it starts at 0, not at the float.MinValue that
        /// ResultValidation shows as ---, so an unfilled record formats as a real reading of 0.00 Ω
        /// or 0.00 mV.
        /// </summary>
        private float _continuityResistanceNegative;
        public float ContinuityResistanceNegative
        {
            get { return _continuityResistanceNegative; }
            set { SetProperty(ref _continuityResistanceNegative, value); }
        }

        private float _continuityResistancePositive;
        public float ContinuityResistancePositive
        {
            get { return _continuityResistancePositive; }
            set { SetProperty(ref _continuityResistancePositive, value); }
        }

        private float _continuityVoltage;
        public float ContinuityVoltage
        {
            get { return _continuityVoltage; }
            set { SetProperty(ref _continuityVoltage, value); }
        }   

        /// <summary>
        /// Kept as the raw byte; no bit of it is interpreted in this class.
        /// </summary>
        private byte _GPIOStatus;
        public byte GPIOStatus
        {
            get { return _GPIOStatus; }
            set { SetProperty(ref _GPIOStatus, value); }
        }

        /// <summary>
        /// Insulation set 1 and set 2 each repeat the continuity layout of negative resistance,
        /// positive resistance and voltage; the two sets share no storage and change independently.
        /// </summary>
        private float _insulationResistance1Negative;
        public float InsulationResistance1Negative
        {
            get { return _insulationResistance1Negative; }
            set { SetProperty(ref _insulationResistance1Negative, value); }
        }

        private float _insulationResistance1Positive;
        public float InsulationResistance1Positive
        {
            get { return _insulationResistance1Positive; }
            set { SetProperty(ref _insulationResistance1Positive, value); }
        }

        private float _insulationResistance2Negative;
        public float InsulationResistance2Negative
        {
            get { return _insulationResistance2Negative; }
            set { SetProperty(ref _insulationResistance2Negative, value); }
        }

        private float _insulationResistance2Positive;
        public float InsulationResistance2Positive
        {
            get { return _insulationResistance2Positive; }
            set { SetProperty(ref _insulationResistance2Positive, value); }
        }

        private float _insulationVoltage1;
        public float InsulationVoltage1
        {
            get { return _insulationVoltage1; }
            set { SetProperty(ref _insulationVoltage1, value); }
        }

        private float _insulationVoltage2;
        public float InsulationVoltage2
        {
            get { return _insulationVoltage2; }
            set { SetProperty(ref _insulationVoltage2, value); }
        }

        /// <summary>
        /// Each reading has its own availability flag, false by default, and the pairing is only by
        /// name: setting a reading never sets its flag or the reverse, so whoever fills the record
        /// must assign both.
        /// </summary>
        private bool _isContinuityResistanceNegativeResultAvailable;
        public bool IsContinuityResistanceNegativeResultAvailable
        {
            get { return _isContinuityResistanceNegativeResultAvailable; }
            set { SetProperty(ref _isContinuityResistanceNegativeResultAvailable, value); }
        }

        private bool _isContinuityResistancePositiveResultAvailable;
        public bool IsContinuityResistancePositiveResultAvailable
        {
            get { return _isContinuityResistancePositiveResultAvailable; }
            set { SetProperty(ref _isContinuityResistancePositiveResultAvailable, value); }
        }

        private bool _isContinuityVoltageResultAvailable;
        public bool IsContinuityVoltageResultAvailable
        {
            get { return _isContinuityVoltageResultAvailable; }
            set { SetProperty(ref _isContinuityVoltageResultAvailable, value); }
        }

        private bool _isInsulationResistance1NegativeResultAvailable;
        public bool IsInsulationResistance1NegativeResultAvailable
        {
            get { return _isInsulationResistance1NegativeResultAvailable; }
            set { SetProperty(ref _isInsulationResistance1NegativeResultAvailable, value); }
        }

        private bool _isInsulationResistance1PositiveResultAvailable;
        public bool IsInsulationResistance1PositiveResultAvailable
        {
            get { return _isInsulationResistance1PositiveResultAvailable; }
            set { SetProperty(ref _isInsulationResistance1PositiveResultAvailable, value); }
        }
        private bool _isInsulationResistance2NegativeResultAvailable;
         
         public bool IsInsulationResistance2NegativeResultAvailable
        {
            get { return _isInsulationResistance2NegativeResultAvailable; }
            set { SetProperty(ref _isInsulationResistance2NegativeResultAvailable, value); }
        }

        private bool _isInsulationResistance2PositiveResultAvailable;
        public bool IsInsulationResistance2PositiveResultAvailable
        {
            get { return _isInsulationResistance2PositiveResultAvailable; }
            set { SetProperty(ref _isInsulationResistance2PositiveResultAvailable, value); }
        }

        private bool _isInsulationVoltage1ResultAvailable;
        public bool IsInsulationVoltage1ResultAvailable
        {
            get { return _isInsulationVoltage1ResultAvailable; }
            set { SetProperty(ref _isInsulationVoltage1ResultAvailable, value); }
        }

        private bool _isInsulationVoltage2ResultAvailable;
        public bool IsInsulationVoltage2ResultAvailable
        {
            get { return _isInsulationVoltage2ResultAvailable; }
            set { SetProperty(ref _isInsulationVoltage2ResultAvailable, value); }
        }

        /// <summary>
        /// Stored, not derived from the per-reading flags, so it can read true while every
        /// individual flag is false unless the code filling the record keeps them in step.
        /// </summary>
        private bool _isResultAvailable;
        public bool IsResultAvailable
        {
            get { return _isResultAvailable; }
            set { SetProperty(ref _isResultAvailable, value); }
        }

        /// <summary>
        /// Holds DateTime.MinValue until assigned, because a DateTime field with no initializer
        /// takes its default value.
        /// </summary>
        private DateTime _measurementDate;
        public DateTime MeasurementDate
        {
            get { return _measurementDate; }
            set { SetProperty(ref _measurementDate, value); }
        }

        #endregion

        #endregion
    }
}
