/*
 * Groups the six measurement results of one channel: a resistance and a voltage for the continuity
 * test and for each of two insulation tests. The constructor creates every result, so none starts
 * out null.
 */
using DetectorManager.Model;

namespace DetectorManager.ViewModel
{
    public class ChannelResults
    {

        public ResistanceMeasurementResult ContinuityResistance { get; set; }

        public ResistanceMeasurementResult InsulationResistance1 { get; set; }

        public ResistanceMeasurementResult InsulationResistance2 { get; set; }

        public VoltageMeasurementResult ContinuityVoltage { get; set; }

        public VoltageMeasurementResult InsulationVoltage1 { get; set; }

        public VoltageMeasurementResult InsulationVoltage2 { get; set; }

        public ChannelResults()
        {
            ContinuityResistance = new ResistanceMeasurementResult();
            InsulationResistance1 = new ResistanceMeasurementResult();
            InsulationResistance2 = new ResistanceMeasurementResult();
            ContinuityVoltage = new VoltageMeasurementResult();
            InsulationVoltage1 = new VoltageMeasurementResult();
            InsulationVoltage2 = new VoltageMeasurementResult();
        }
    }
}
