namespace Norlario.Mockingbird
{
    public class FsxEnums
    {
        /// <summary>
        /// The simulator's values as it reports them: airspeed in meters per second, angles in
        /// degrees, altitude in meters.
        /// </summary>
        public struct FSX_Simulation_Data
        {
            public double AirspeedTrue;
            public double TrackTrue;
            public double Latitude;
            public double Longitude;
            public double MagneticVariation;
            public double PlaneAltitude;
        }
    }
}
