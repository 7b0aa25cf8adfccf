/*
 * Represents a plane angle stored in degrees or radians. The value stays in the unit it was given
 * and is converted only when Degrees or Radians is read. Every constructor goes through
 * SetAngleValue, which reduces the value modulo one full turn of its unit, so results of the
 * arithmetic operators are folded the same way. Comparison, equality, hashing and the operators
 * all work on the value in degrees, so angles stored in different modes share one scale.
 */
using System;

namespace Norlario.Geodetics
{
    [Serializable]    
    public class Angle :IComparable<Angle>, ICloneable
    {
        #region "Enumerations"
        public enum MODE { DEGREES, RADIANS }
        /// <summary>
        /// Indexed by (int)mode, so the order must follow the enum: DEGREES is 0 and gives "deg",
        /// RADIANS is 1 and gives "rad".
        /// </summary>
        static string[] Mode_Strings =  { "deg", "rad" } ;
        #endregion

        #region "Declarations"
        /// <summary>
        /// Stored value in the unit named by mode, already reduced by SetAngleValue; it can be
        /// negative, because the C# % operator keeps the sign of the dividend.
        /// </summary>
        private double angle;
        private MODE mode;
        #endregion

        #region "Constructors"
        public Angle()
        {
            //initial Condition
            SetAngleValue(0, MODE.DEGREES);
        }

        public Angle(Angle angle_in)
        {
            SetAngleValue(angle_in.angle, angle_in.mode);
        }

        public Angle(double value, MODE mode)
        {
            SetAngleValue(value, mode);            
        }

        /// <summary>
        /// Degrees-and-minutes form: a negative degree count makes a positive minute count negative
        /// too, so Angle(-12, 30) gives -12 - 0.5 = -12.5 degrees rather than -11.5.
        /// </summary>
        public Angle(double degrees, double minutes)
        {
            if ((degrees < 0) && (minutes > 0))
                minutes *= -1;
            SetAngleValue(degrees + (minutes / 60.0), MODE.DEGREES);
        }

        /// <summary>
        /// Same sign rule for all three parts: Angle(-45, 30, 36) gives -45 - 0.5 - 0.01 = -45.51
        /// degrees; minutes or seconds that are already negative are left as given.
        /// </summary>
        public Angle(double degrees, double minutes, double seconds)
        {
            if (degrees < 0)
            {
                if (minutes > 0) minutes *= -1;
                if (seconds > 0) seconds *= -1;
            }

            SetAngleValue(degrees + (minutes / 60.0) + (seconds / 3600.0), MODE.DEGREES);
        }
        #endregion

        #region "Methods and Properties"
        /// <summary>
        /// Reduces by 360 or 2π, so 725 degrees becomes 5 and -370 becomes -10. Constructors call
        /// this virtual method, so an override in a derived type runs before that type's own
        /// constructor body.
        /// </summary>
        protected virtual void SetAngleValue(double value, MODE mode)
        {
            switch(mode)
            {
                case MODE.DEGREES : angle = value % 360.0; break;
                case MODE.RADIANS : angle = value % (2 * Math.PI); break;
            }
            this.mode = mode;
        }

        /// <summary>
        /// Returns the stored value unchanged when the modes match, otherwise converts it; for
        /// example 90 degrees read as radians is 90 / 180 × π = π/2.
        /// </summary>
        private double Convert(MODE to_mode)
        {
            double temp = angle;
            if (mode != to_mode)
            {
                switch (to_mode)
                {
                    case MODE.DEGREES: temp = angle * 180.0 / Math.PI; break;
                    case MODE.RADIANS: temp = angle / 180.0 * Math.PI; break;
                }
            }
            return temp;
        }

        public double Degrees { get { return Convert(MODE.DEGREES); } }
        public double Radians { get { return Convert(MODE.RADIANS); } }
        #endregion

        #region "IComparable methods+"
        public Angle Abs()
        {
            // Keeps the stored mode, so the absolute value is taken in that unit.
            return new Angle(Math.Abs(angle), mode);
        }

        public int CompareTo(Angle other)
        {
            // A null other throws NullReferenceException when its Degrees is read.
            return (this.Degrees).CompareTo(other.Degrees);
        }

        public override bool Equals(object obj)
        {
            // A null or non-Angle argument fails the is test and gives false; otherwise degree
            // values are compared with exact floating-point equality.
            if (!(obj is Angle))
                return false;

            Angle temp = (Angle)obj;

            return this.Degrees == temp.Degrees;
        }

        /// <summary>
        /// Hashes the value in degrees, as Equals compares it, so 180 degrees and pi radians hash
        /// alike.
        /// </summary>
        public override int GetHashCode()
        {
            return Degrees.GetHashCode();
        }

        public override string ToString()
        {
            // Prints the stored value in its own unit without converting, for example "90 deg".
            return String.Format("{0} {1}", angle.ToString(), Mode_Strings[(int)mode]);
        }
        #endregion
         
        #region "Arithmetic Operators"
        public static Angle operator +(Angle a, Angle b)
        {
            // Sums in degrees and lets the constructor fold the result, so 350 + 20 gives 10; the
            // result is always in degree mode.
            return new Angle(a.Degrees + b.Degrees, MODE.DEGREES);
        }

        public static Angle operator -(Angle a, Angle b)
        {
            // 10 - 20 gives -10, which stays negative after reduction.
            return new Angle(a.Degrees - b.Degrees, MODE.DEGREES);
        }

        public static bool operator >(Angle a, Angle b)
        {
            return a.Degrees > b.Degrees;
        }

        public static bool operator <(Angle a, Angle b)
        {
            return a.Degrees < b.Degrees;
        }

        public static bool operator >=(Angle a, Angle b)
        {
            return a.Degrees >= b.Degrees;
        }

        public static bool operator <=(Angle a, Angle b)
        {
            return a.Degrees <= b.Degrees;
        }
        #endregion
        #region "ICloneable Methods"
        public object Clone()
        {
            // Copies the stored value and mode without converting.
            return new Angle(angle, mode);
        }
        #endregion
    }
}
