/*
 * Describes a reference ellipsoid by its semi-major and semi-minor axes and derives the flattening
 * and inverse flattening once at construction. Both constructors compute f = (a - b) / a from the
 * axes in meters, so the unit passed in cancels out. The static instances give fixed axis pairs in
 * meters, and GeoCalc reads a, b and f from whichever one is passed.
 */
using System;

namespace Norlario.Geodetics
{
    [Serializable]
    public class Ellipsoid
    {
        #region "Declarations"
        /// <summary>
        /// Copies of the caller's lengths, kept in the unit they were given; readers convert
        /// through Meters.
        /// </summary>
        readonly Length SemiMajorAxisRadius_a;
        readonly Length SemiMinorAxisRadius_b;
        readonly double Flattening_f;
        readonly double InverseFlattening_invf;        

        public static readonly Ellipsoid WGS84 = new Ellipsoid(6378137.0, 6356752.314245, Length.UOM.METERS);
        public static readonly Ellipsoid GRS80 = new Ellipsoid(6378137.0, 6356752.31414, Length.UOM.METERS);
        public static readonly Ellipsoid AIRY = new Ellipsoid(6377563.396, 6356256.909, Length.UOM.METERS);
        public static readonly Ellipsoid INTL1924 = new Ellipsoid(6378388, 6356911.946, Length.UOM.METERS);
        public static readonly Ellipsoid CLARKE = new Ellipsoid(6378249.145, 6356514.86955, Length.UOM.METERS);
        public static readonly Ellipsoid GRS67 = new Ellipsoid(6378160, 6356774.719, Length.UOM.METERS);
        public static readonly Ellipsoid FSX_Earth = new Ellipsoid(6378135, 6367310.000, Length.UOM.METERS);
        #endregion
        #region "Constructors"
        public Ellipsoid(Length major_axis_radius, Length minor_axis_radius)
        {
            SemiMajorAxisRadius_a = new Length(major_axis_radius);
            SemiMinorAxisRadius_b = new Length(minor_axis_radius);

            // For WGS84, f = (6378137 - 6356752.314245) / 6378137 ≈ 0.0033528 and 1 / f ≈ 298.257.
            // Equal axes give f = 0 and an inverse flattening of positive infinity, since double
            // division by zero does not throw.
            Flattening_f = (SemiMajorAxisRadius_a.Meters - SemiMinorAxisRadius_b.Meters) / SemiMajorAxisRadius_a.Meters;
            InverseFlattening_invf = (1.0 / Flattening_f);
            
        }

        public Ellipsoid(double major_axis_radius, double minor_axis_radius, Length.UOM uom)
        {
            SemiMajorAxisRadius_a = new Length(major_axis_radius, uom);
            SemiMinorAxisRadius_b = new Length(minor_axis_radius, uom);

            Flattening_f = (SemiMajorAxisRadius_a.Meters - SemiMinorAxisRadius_b.Meters) / SemiMajorAxisRadius_a.Meters;
            InverseFlattening_invf = (1.0 / Flattening_f);            
        }
        #endregion
        #region "Getter Functions"
        public Length SemiMajorAxis { get { return SemiMajorAxisRadius_a; } }
        public Length SemiMinorAxis { get { return SemiMinorAxisRadius_b; } }
        public double Flattening { get { return Flattening_f; } }
        public double InverseFlattening { get { return InverseFlattening_invf; } }
        #endregion
    }
}
