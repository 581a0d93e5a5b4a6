/*
 * Define integer-backed choices for measurement connections, measurement frequency and pipe
 * overview mode. Each enum starts at 0 and counts up, for example Other is 9, so reordering
 * members changes their numbers.
 */
namespace DetectorManager.ViewModel
{
    public enum MeasurementConnections : int
    {
        Continuity = 0,
        Insulation1,
        Insulation2
    }

    public enum MeasurementTimeOption : int
    {
        OnceADay = 0,
        TwiceADay,
        ThreeTimesADay,
        Every4Hours,
        Every3Hours,
        Every2Hours,
        Every1Hour,
        Every30Minutes,
        Every15Minutes,
        Other
    }

    public enum PipeOverviewMode : int
    {
        PositiveResistance = 0,
        NegativeResistance,
        AverageResistance
    }
}
