/*
 * Holds one voltage reading as a bindable float; ResultValidation.CoerceVoltage can format it, for
 * example 0.25 as 250.00 mV.
 */
using RATCommunication.Device;

namespace DetectorManager.Model
{
    public class VoltageMeasurementResult : ObservableObject, IVoltageMeasurementResult
    {
        #region Properties

        private float _voltage;
        public float Voltage
        {
            get { return _voltage; }
            set { SetProperty(ref _voltage, value); }
        }

        #endregion
    }
}
