using System;

namespace Norlario.Geodetics
{
    /// <summary>
    /// Stores the value of Longitude which is an angle between -180° and 180°.
    /// </summary>
    [System.Serializable]
    public class Longitude : Angle
    {

        /// <summary>
        /// Create a <see cref="Longitude"/> of value 0.
        /// </summary>
        public Longitude() : base() { }

        /// <summary>
        /// Create a <see cref="Longitude"/> with a specific angle value.
        /// </summary>
        /// <param name="value">Angle value</param>
        /// <param name="mode">Angle mode :  <see cref="MODE.DEGREES"/> or <see cref="MODE.RADIANS"/> </param>
        public Longitude(double value, Angle.MODE mode)
            : base(value, mode) { }

        /// <summary>
        /// Create a <see cref="Longitude"/> with a specific angle value in DEGREES-MINUTES 
        /// </summary>
        /// <param name="degrees">Degrees</param>
        /// <param name="minutes">Minutes</param>
        public Longitude(double degrees, double minutes)
            : base(degrees, minutes) { }

        /// <summary>
        /// Create a <see cref="Longitude"/> with a specific angle value in DEGREES-MINUTES-SECONDS format
        /// </summary>
        /// <param name="degrees">Degrees</param>
        /// <param name="minutes">Minutes</param>
        /// <param name="seconds">Seconds</param>
        public Longitude(double degrees, double minutes, double seconds)
            : base(degrees, minutes, seconds) { }

        /// <summary>
        /// Create a Longitude with a specific angle.
        /// </summary>
        /// <param name="angle">Angle</param>
        public Longitude(Angle angle) { this.SetAngleValue(angle.Degrees, MODE.DEGREES); }


        /// <summary>
        /// Keeps longitude within -180..180 by adding or removing one full turn, e.g. 190 becomes
        /// -170 and -200 becomes 160. Values already in range are kept as they are.
        /// </summary>
        protected override void SetAngleValue(double value, Angle.MODE mode)
        {
            // Reading the input through an Angle gives it in degrees whatever mode it came in, so
            // the range checks below compare degrees only.
            Angle angle = new Angle(value, mode);
            if (angle.Degrees < -180)
                base.SetAngleValue(angle.Degrees + 360d, Angle.MODE.DEGREES);
            else if (angle.Degrees > 180)
                base.SetAngleValue(angle.Degrees - 360d, Angle.MODE.DEGREES);
            else
                base.SetAngleValue(angle.Degrees, Angle.MODE.DEGREES);
        }

        /// <summary>
        /// Gets a <see cref="string"/> value of longitude in Degrres-Minutes (DM) string format
        /// </summary>
        /// <returns>E/W DDD° MM.MMMM'</returns>
        public string ToStringDM()
        {
            // Only the hemisphere letter carries the sign, so the degrees and minutes below are
            // built from the magnitude.
            char hemisphere = ((this.Degrees > 0) ? 'E' : 'W');

            int degrees = (int)Math.Abs(this.Degrees);
            // The fractional degree becomes minutes, e.g. -73.5 gives "W 073° 30.0000'".
            double minutes = Math.Abs(this.Degrees) % 1 * 60;
            return string.Format("{0} {1}° {2}'", hemisphere, degrees.ToString("000"), minutes.ToString("00.0000"));
        }

        /// <summary>
        /// Gets a <see cref="string"/> value of longitude in Degrres-Minutes-Seconds (DMS) string format
        /// </summary>
        /// <returns>E/W DDD° MM' SS.SSSS"</returns>
        public string ToStringDMS()
        {
            char hemisphere = this.Degrees > 0 ? 'E' : 'W';
            int degrees = (int)Math.Abs(this.Degrees);
            int minutes = (int)(Math.Abs(this.Degrees) % 1 * 60);
            // Seconds are the remainder after whole minutes, which is why minutes are truncated
            // rather than rounded, e.g. -73.5125 gives 73°, 30' (from 30.75) and 45 seconds.
            double seconds = Math.Abs(this.Degrees) % (1d / 60d) * 3600d;
            return string.Format("{0} {1}° {2}' {3}\"", hemisphere, degrees.ToString("000"), minutes.ToString("00"), seconds.ToString("00.0000"));
        }

        /// <summary>
        /// Gets the string value of Longitude in GNS  DegreesMinutes.MINUTES,HEMISPHERE
        /// </summary>
        /// <returns>DDMM.MMMM,W/E</returns>
        public string ToStringGPS()
        {
            char hemisphere = this.Degrees > 0 ? 'E' : 'W';
            int degrees = (int)Math.Abs(this.Degrees);
            double minutes = (Math.Abs(this.Degrees) - degrees) * 60;

            // "00" is only a minimum width, so three-digit longitudes print in full, e.g. 120.25
            // gives "12015.0000,E".
            return string.Format("{0}{1},{2}", degrees.ToString("00"), minutes.ToString("00.0000"), hemisphere);
        }
    }
}
