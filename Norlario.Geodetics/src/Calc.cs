using System;

namespace Norlario.Geodetics
{
    /// <summary>
    /// Unit conversions for speeds, built on the factors that Length keeps.
    /// </summary>
    public class Calc
    {
        #region "Speed Conversions"
        /// <summary>
        /// One meter per second is 3600 / 1852 knots, about 1.9438.
        /// </summary>
        public static double MetersPerSecondToKnots(double metersPerSecond)
        {
            return metersPerSecond * 3600.0 / Length.MetersPerNauticalMile;
        }
        #endregion
    }
}
