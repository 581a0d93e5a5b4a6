/*
 * Turns raw voltage and resistance floats into short display strings with units, showing
 * float.MinValue as the placeholder ---. Both methods are static and keep no state.
 */
using System;

namespace DetectorManager.Model
{
    public class ResultValidation
    {
        #region Validation Methods

        public static string CoerceVoltage(float voltage)
        {
            // Readings below 1 V in magnitude are scaled to millivolts, for example 0.1234 gives
            // 123.40 mV and -0.5 gives -500.00 mV; for larger magnitudes only the sign picks the
            // label.
            if (Math.Abs(voltage) < 1)
            {
                voltage = voltage * 1000;
                return voltage.ToString("0.00 mV");
            }
            else if (voltage == float.MinValue)
            {
                return "---";
            }
            else
            {
                if (voltage > 0)
                {
                    return ">2 V";
                }
                else
                {
                    return "<-2 V";
                }
            }
        }

        public static string CoerceResistance(float resistance)
        {
            // This check must come first, because float.MinValue is negative and would otherwise
            // be shown as 0 Ω.
            if (resistance == float.MinValue)
            {
                return "---";
            }
            else if (resistance < 0)
            {
                return "0 Ω";
            }
            else if (resistance < 1e3 && resistance >= 0)
            {
                // For example, 470 gives 470.00 Ω, 4700 gives 4.70 kΩ, 2.5e6 gives 2.50 MΩ, and
                // anything above 200e6 gives >200 MΩ.
                return resistance.ToString("0.00 Ω");
            }
            else if (resistance < 1e6 && resistance >= 1e3)
            {
                resistance = resistance / 1e3f;
                return resistance.ToString("0.00 kΩ");
            }
            else if (resistance <= 200e6 && resistance >= 1e6)
            {
                resistance = resistance / 1e6f;
                return resistance.ToString("0.00 MΩ");
            }
            else
            {
                return ">200 MΩ";
            }
        }

        #endregion

    }
}
