using Norlario.Geodetics;

namespace Norlario.Mockingbird
{
    public class FsxDataConverter
    {
        public static PositionData GetPositionData(FsxEnums.FSX_Simulation_Data FsxData)
        {
            // Airspeed is converted from meters per second to knots. Altitude stays in meters, and
            // angles keep their simulator reference.
            return new PositionData()
            {
                Airspeed = Calc.MetersPerSecondToKnots(FsxData.AirspeedTrue),
                TrackTrue = new Angle(FsxData.TrackTrue, Angle.MODE.TRUE_NORTH),
                Latitude = new Latitude(FsxData.Latitude, Angle.MODE.SIGNED_DEGREES),
                Longitude = new Longitude(FsxData.Longitude, Angle.MODE.SIGNED_DEGREES),
                MagneticVariation = new Angle(FsxData.MagneticVariation, Angle.MODE.SIGNED_DEGREES),
                MetersAboveMsl = FsxData.PlaneAltitude
            };
        }
    }
}
