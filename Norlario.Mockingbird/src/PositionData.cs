using Norlario.Geodetics;

namespace Norlario.Mockingbird
{
    /// <summary>
    /// One aircraft position as FsxDataConverter builds it from simulator data.
    /// </summary>
    public class PositionData
    {
        /// <summary>
        /// True airspeed in knots.
        /// </summary>
        public double Airspeed { get; set; }
        public Angle TrackTrue { get; set; }
        public Latitude Latitude { get; set; }
        public Longitude Longitude { get; set; }
        public Angle MagneticVariation { get; set; }
        public double MetersAboveMsl { get; set; }
    }
}
