/*
 * Represents a distance held in the unit it was created with: feet, meters, nautical miles or
 * miles. It converts through meters only when a unit property is read. Unlike Angle, the value is
 * stored as given with no reduction, so negative values are kept. Comparison, equality, hashing
 * and the arithmetic and relational operators all work on the value in meters, so lengths in
 * different units can be compared and combined directly.
 */
using System;

namespace Norlario.Geodetics
{
    [Serializable]
    public class Length : IComparable<Length>, ICloneable
    {
        #region "Declarations"
        /// <summary>
        /// Conversion factors to meters; Convert multiplies by one to reach meters and divides by
        /// another to leave them.
        /// </summary>
        public static readonly double MetersPerFoot = 0.3048;
        public static readonly double MetersPerNauticalMile = 1852;
        public static readonly double MetersPerMile = 1609.344;

        private double distance;

        public enum UOM { FEET, METERS, NAUTICAL_MILES, MILES };
        /// <summary>
        /// Indexed by (int)uom, so the order must match the enum: FEET "ft", METERS "m",
        /// NAUTICAL_MILES "nm", MILES "mi".
        /// </summary>
        static string[] UOM_Strings = { "ft", "m", "nm", "mi" };
        private UOM uom;
        #endregion

        #region "Constructors"
        public Length()
        {
            SetDistanceValue(0, UOM.METERS);
        }

        public Length(Length length_in)
        {
            SetDistanceValue(length_in.distance, length_in.uom);
        }

        public Length(double value, UOM uom)
        {
            SetDistanceValue(value, uom);
        }

        #endregion

        #region "Methods and Properties"
        private void SetDistanceValue(double value, UOM uom_value)
        {
            this.distance = value;
            this.uom = uom_value;            
        }

        /// <summary>
        /// Converts in two steps, stored unit to meters and meters to target; one nautical mile
        /// read as feet is 1852 / 0.3048 ≈ 6076.1. The default branches handle METERS, which needs
        /// no factor.
        /// </summary>
        private double Convert(UOM to_uom)
        {
            // A matching unit returns the stored value exactly, with no round trip through meters.
            if (uom == to_uom) return distance;

            double temp_meters;

            switch(uom)
            {
                case UOM.FEET: temp_meters = this.distance * MetersPerFoot; break;
                case UOM.NAUTICAL_MILES: temp_meters = this.distance * MetersPerNauticalMile; break;
                case UOM.MILES: temp_meters = this.distance * (MetersPerMile); break;
                default: temp_meters = this.distance; break;
            }

            switch(to_uom)
            {
                case UOM.FEET: return temp_meters / MetersPerFoot;
                case UOM.NAUTICAL_MILES: return temp_meters / MetersPerNauticalMile;
                case UOM.MILES: return temp_meters / MetersPerMile;
                default: return temp_meters;
            }            
        }
        public double Feet { get { return Convert(UOM.FEET); } }
        public double Meters { get { return Convert(UOM.METERS); } }
        public double Nautical_Miles { get { return Convert(UOM.NAUTICAL_MILES); } }
        public double Miles { get { return Convert(UOM.MILES); } }
        #endregion

        #region IComparable Methods
        public Length Abs()
        {
            return new Length(Math.Abs(distance), uom);
        }

        public int CompareTo(Length other)
        {
            return this.Meters.CompareTo(other.Meters);
        }

        public override bool Equals(object obj)
        {
            // as yields null for a null or non-Length argument, so both give false; otherwise
            // meter values are compared with exact floating-point equality.
            Length temp = obj as Length;
            if (temp == null) return false;
            return this.Meters == temp.Meters;
        }

        public override int GetHashCode()
        {
            return Meters.GetHashCode();
        }

        public override string ToString()
        {
            return String.Format("{0} {1}", distance.ToString(), UOM_Strings[(int)uom]);
        }
        #endregion
        #region "Arithmetic methods"
        public static Length operator +(Length a, Length b)
        {
            // Sums are returned in meters whatever the operand units: 1 mi + 1 nm gives 1609.344 +
            // 1852 = 3461.344 m.
            return new Length(a.Meters + b.Meters, UOM.METERS);
        }

        public static Length operator -(Length a, Length b)
        {
            // Differences can be negative, since no reduction is applied.
            return new Length(a.Meters - b.Meters, UOM.METERS);
        }

        public static bool operator >(Length a, Length b)
        {
            return a.Meters > b.Meters;
        }

        public static bool operator <(Length a, Length b)
        {
            return a.Meters < b.Meters;
        }

        public static bool operator >=(Length a, Length b)
        {
            return a.Meters >= b.Meters;
        }

        public static bool operator <=(Length a, Length b)
        {
            return a.Meters <= b.Meters;
        }

        public static bool operator ==(Length a, Length b)
        {
            // Casting to object avoids calling this operator recursively. Exactly one null gives
            // false, both null give true, otherwise the meter values decide.
            if (((object)a == null) ^ ((object)b == null)) return false;
            if (((object)a == null) && ((object)b == null)) return true;
            return a.Meters == b.Meters;
        }

        public static bool operator !=(Length a, Length b)
        {
            return !(a == b);
        }
        #endregion
        #region "ICloneable Methods"
        public object Clone()
        {
            // Copies value and unit without converting.
            return new Length(distance, uom);
        }
        #endregion
    }
}
