/*
 * Turns one FSX simulation data record into a PositionData. True airspeed is converted from meters
 * per second to knots, the track, coordinates and magnetic variation are wrapped as degree angles,
 * and altitude passes through unchanged in meters.
 */
using Norlario.Geodetics;

namespace Norlario.Mockingbird
{
    public class FsxDataConverter
    {
        public static PositionData GetPositionData(FsxEnums.FSX_Simulation_Data FsxData)
        {
            return new PositionData()
            {
                Airspeed = Calc.MetersPerSecondToKnots(FsxData.AirspeedTrue),
                TrackTrue = new Angle(FsxData.TrackTrue, Angle.MODE.DEGREES),
                Latitude = new Latitude(FsxData.Latitude, Angle.MODE.DEGREES),
                Longitude = new Longitude(FsxData.Longitude, Angle.MODE.DEGREES),
                MagneticVariation = new Angle(FsxData.MagneticVariation, Angle.MODE.DEGREES),
                MetersAboveMsl = FsxData.PlaneAltitude
            };
        }
    }
}
