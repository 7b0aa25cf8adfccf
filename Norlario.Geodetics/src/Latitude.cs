using System;

namespace Norlario.Geodetics
{
   /// <summary>
   ///  Stores the value of Latitude which is an angle between -90° and 90°.
   /// </summary>
    [System.Serializable]
    public class Latitude : Angle
    {
        /// <summary>
        /// Create a Latitude of value 0.
        /// </summary>
        public Latitude() : base() { }

        /// <summary>
        /// Create a Latitude with a specific angle value.
        /// </summary>
        /// <param name="value">Angle value</param>
        /// <param name="mode">Angle mode :  <see cref="MODE.DEGREES"/> or <see cref="MODE.RADIANS"/> </param>
        public Latitude(double value, Angle.MODE mode)
            : base(value, mode) { }

        /// <summary>
        /// Create a <see cref="Latitude"/> with a specific angle value in DEGREES-MINUTES 
        /// </summary>
        /// <param name="degrees">Degrees</param>
        /// <param name="minutes">Minutes</param>
        public Latitude(double degrees, double minutes)
            : base(degrees, minutes) { }

        /// <summary>
        /// Create a <see cref="Latitude"/> with a specific angle value in DEGREES-MINUTES-SECONDS format
        /// </summary>
        /// <param name="degrees">Degrees</param>
        /// <param name="minutes">Minutes</param>
        /// <param name="seconds">Seconds</param>
        public Latitude(double degrees, double minutes, double seconds)
            : base(degrees, minutes, seconds) { }

        /// <summary>
        /// Create a Latitude with a specific angle.
        /// </summary>
        /// <param name="angle">Angle</param>
        public Latitude(Angle angle) { this.SetAngleValue(angle.Degrees, MODE.DEGREES); }

        /// <summary>
        /// Keeps latitude within -90..90. Past a pole the value mirrors back instead of wrapping,
        /// e.g. 100 becomes 80 and -200 becomes 20. Beyond 270 a full turn is removed instead, so
        /// 300 becomes -60 and -300 becomes 60.
        /// </summary>
        protected override void SetAngleValue(double value, Angle.MODE mode)
        {
            // The Angle is used only to read the input in degrees whatever its mode, so the
            // branches below compare degrees.
            Angle angle = new Angle(value, mode);

            //if latitude is within -90 to 90 then dont do anything
            if (Math.Abs(angle.Degrees) <= 90)
                base.SetAngleValue(angle.Degrees, Angle.MODE.DEGREES);


            //if the angle value is between 90 to 270  then take the supplementary ie. 180-angle
            else if (angle.Degrees > 90)
            {
                //between 90 and 270 
                if (angle.Degrees <= 270)
                    base.SetAngleValue(180 - angle.Degrees, Angle.MODE.DEGREES);
                else
                    base.SetAngleValue(angle.Degrees - 360, Angle.MODE.DEGREES);
            }
            //if the angle value is between -90 and -270 then take the 
            //supplementary angle -180-angle
            else if (angle.Degrees < -90)
            {
                //between -90 and  -270 
                if (angle.Degrees >= -270)
                    base.SetAngleValue(-180 - angle.Degrees, Angle.MODE.DEGREES);
                else
                    base.SetAngleValue(angle.Degrees + 360, Angle.MODE.DEGREES);
            }
        }

        /// <summary>
        /// Gets a <see cref="string"/> value of latitude in Degrres-Minutes (DM) string format
        /// </summary>
        /// <returns>N/S DD° MM.MMMM'</returns>
        public string ToStringDM()
        {
            // Only the hemisphere letter shows the sign, and degrees and minutes are built from
            // the magnitude, e.g. -33.25 gives "S 33° 15.0000'".
            char hemisphere = this.Degrees > 0 ? 'N' : 'S';
            int degrees = (int)Math.Abs(this.Degrees);
            double minutes = Math.Abs(this.Degrees) % 1 * 60;

            return string.Format("{0} {1}° {2}'", hemisphere, degrees.ToString("00"), minutes.ToString("00.0000"));
        }

        /// <summary>
        /// Gets a <see cref="string"/> value of latitude in Degrres-Minutes-Seconds (DMS) string format
        /// </summary>
        /// <returns>N/S DD° MM' SS.SSSS"</returns>
        public string ToStringDMS()
        {
            char hemisphere = this.Degrees > 0 ? 'N' : 'S';
            int degrees = (int)Math.Abs(this.Degrees);
            int minutes = (int)(Math.Abs(this.Degrees) % 1 * 60);
            // Seconds are the remainder after whole minutes, so the minutes above are truncated
            // rather than rounded, e.g. 45.5125 gives "N 45° 30' 45.0000"".
            double seconds = Math.Abs(this.Degrees) % (1d / 60d) * 3600d;
            return String.Format("{0} {1}° {2}' {3}\"", hemisphere, degrees.ToString("00"), minutes.ToString("00"), seconds.ToString("00.0000"));
        }

        /// <summary>
        /// Gets the string value of Latitude in GNS DegreesMinutes.MINUTES,HEMISPHERE
        /// </summary>
        /// <returns>DDMM.MMMM,N/S</returns>
        public string ToStringGPS()
        {
            char hemisphere = this.Degrees > 0 ? 'N' : 'S';
            int degrees = (int)Math.Abs(this.Degrees);
            // Subtracting the truncated degrees leaves the same fraction that % 1 gives in the
            // other formats, e.g. 45.5 gives "4530.0000,N".
            double minutes = (Math.Abs(this.Degrees) - degrees) * 60;
            return String.Format("{0}{1},{2}", degrees.ToString("00"), minutes.ToString("00.0000"), hemisphere);
        }
    }
}
