/*
 * Holds one resistance measurement as a negative and a positive float, each raising
 * PropertyChanged on change. ResultValidation.CoerceResistance can turn either one into display
 * text, for example 4700 into 4.70 kΩ.
 */
using RATCommunication.Device;

namespace DetectorManager.Model
{
    public class ResistanceMeasurementResult : ObservableObject, IResistanceMeasurementResult
    {
        #region Properties

        private float _resistanceNegative;
        public float ResistanceNegative
        {
            get { return _resistanceNegative; }
            set { SetProperty(ref _resistanceNegative, value); }
        }

        private float _resistancePositive;
        public float ResistancePositive
        {
            get { return _resistancePositive; }
            set { SetProperty(ref _resistancePositive, value); }
        }

        #endregion
    }
}
