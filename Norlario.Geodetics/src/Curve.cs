/*
 * Holds a distance with its forward and reverse azimuths, the result type of
 * GeoCalc.CalculateDistance.
 */
using System;

namespace Norlario.Geodetics
{
    [Serializable]
    public class Curve
    {
        #region "Declarations"
        Length distance;
        Angle azimuth;
        Angle reverse_azimuth;
        #endregion

        #region "Constructors"
        public Curve(Length dist, Angle az, Angle rev_az)
        {
            // Each argument is copied into a new object, so the Curve does not share the caller's
            // instances; a null argument makes the copy constructor throw NullReferenceException.
            distance = new Length(dist);
            azimuth = new Angle(az);
            reverse_azimuth = new Angle(rev_az);
        }
        #endregion

        #region "Getter Functions"
        public Length Distance { get { return distance; } }
        public Angle Azimuth { get { return azimuth; } }
        public Angle ReverseAzimuth { get { return reverse_azimuth; } }
        #endregion
    }
}
