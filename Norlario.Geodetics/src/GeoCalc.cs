/*
 * Computes geodesics on an ellipsoid. CalculateDestination goes from a start point, bearing and
 * distance to an end point, and CalculateDistance goes from two points to their distance and both
 * azimuths. Each iterates a series until successive values differ by at most 1e-12. Both read axes
 * in meters and angles in radians, so inputs in any unit are converted through the Length and
 * Angle properties. CalculateBearing uses a spherical formula and ignores the ellipsoid, and
 * ConvergenceException reports an inverse solution that does not settle.
 */
using System;

namespace Norlario.Geodetics
{
    public class GeoCalc
    {
        #region "Great Circle Calculations based on Vincenty Algorithms"
        /// <summary>
        /// Calculate the Destination location given starting point, dstance and bearing
        /// </summary>
        /// <param name="Planet"></param>
        /// <param name="StartingPoint"></param>
        /// <param name="Bearing"></param>
        /// <param name="Distance"></param>
        /// <returns></returns>
        public static Location CalculateDestination(Ellipsoid Planet, Location StartingPoint, Angle Bearing, Length Distance)
        {
            /* SOURCE: Vincenty's Algorithm, modified Vincenty's (Vincenty II)
             * Reference: http://www.fai.org/gliding/gac/files/flatearth.htm#DestPtCalc
             */

            double a = Planet.SemiMajorAxis.Meters, b = Planet.SemiMinorAxis.Meters, f = Planet.Flattening;
            // Distance and bearing are read in meters and radians whatever units they were built
            // with.
            double s = Distance.Meters;
            double alpha1 = Bearing.Radians;
            double sinAlpha = Math.Sin(alpha1);
            double cosAlpha = Math.Cos(alpha1);

            // U holds the tangent of the reduced latitude; cosU and sinU are derived from it
            // algebraically rather than through Atan.
            double U = (1 - f) * Math.Tan(StartingPoint.Latitude.Radians);
            double cosU = 1 / Math.Sqrt(1 + U * U);
            double sinU = U * cosU;
            double sigma1 = Math.Atan2(U, cosAlpha);
            // sinAlpha1 is the sine of the azimuth where the geodesic crosses the equator;
            // sinSqAlpha holds 1 - sinAlpha1², which feeds uSq here and C below.
            double sinAlpha1 = cosU * sinAlpha;
            double sinSqAlpha = 1 - sinAlpha1 * sinAlpha1;
            double uSq = sinSqAlpha * (a * a - b * b) / (b * b);
            // A and B depend only on the start point and bearing, so they are computed once
            // outside the loop.
            double A = 1 + ((uSq/16384.0) * (4096.0 + uSq * (-768.0 + uSq * (320.0 - 175.0 * uSq))));
            double B = (uSq/1024.0) * (256.0 + uSq * (-128.0 + uSq * (74.0 - 47.0 * uSq)));

            double sigma = s / (b * A);
            // Seeding sigma_P with 2π keeps it far from the first sigma so the body runs at least
            // once. The loop ends only when successive sigma values differ by at most 1e-12; it
            // has no iteration count.
            double sigma_P = 2 * Math.PI;
            double sinSigma = 0, cosSigma = 0, cos2SigmaM = 0, deltaSigma = 0;
            while (Math.Abs(sigma - sigma_P) > 1E-12)
            {
                cos2SigmaM = Math.Cos(2 * sigma1 + sigma);
                sinSigma = Math.Sin(sigma);
                cosSigma = Math.Cos(sigma);
                deltaSigma = B * sinSigma * (cos2SigmaM + (B/4.0) * (cosSigma * (-1 + 2 * cos2SigmaM * cos2SigmaM) - (B/6.0) * cos2SigmaM * (-3 + 4 * sinSigma * sinSigma) * (-3 + 4 * cos2SigmaM * cos2SigmaM)));
                sigma_P = sigma;
                sigma = s / (b * A) + deltaSigma;
            }

            // Uses sinSigma, cosSigma and cos2SigmaM from the last pass of the loop, so those
            // variables must stay declared outside it.
            double tmp = sinU * sinSigma - cosU * cosSigma * cosAlpha;

            double lat2 = Math.Atan2(sinU * cosSigma + cosU * sinSigma * cosAlpha, (1 - f) * Math.Sqrt(sinAlpha1 * sinAlpha1 + tmp * tmp));
            // lambda is the longitude difference on the auxiliary sphere; L corrects it for
            // flattening to the difference on the ellipsoid.
            double lambda = Math.Atan2(sinSigma * sinAlpha, cosU * cosSigma - sinU * sinSigma * cosAlpha);

            double C = f / 16.0 * sinSqAlpha * (4 + f * (4 - 3 * sinSqAlpha));
            double L = lambda - (1 - C) * f * sinAlpha1 * (sigma + C * sinSigma *
                                        (cos2SigmaM + C * cosSigma * (-1 + 2 * cos2SigmaM * cos2SigmaM)));
            
            // Built in radians; the start longitude plus L is passed on without wrapping at this
            // point.
            return new Location(lat2, StartingPoint.Longitude.Radians + L, Angle.MODE.RADIANS);
        }

        /// <summary>
        /// This method calculates the distance between two points loc_a and loc_b. 
        /// The return argument is a Curve object, containing the distance between the two points,
        /// the azimuth from loc_a to loc_b and the reverse azimuth (in radians).
        /// The method used for calculation is based on 
        /// Thaddeus Vincenty's - Direct and Inverse Solutions of Geodesics on the Ellipsoid with 
        /// application of nested equations - Survey Review, 23, March,23,  1975
        /// For more reference: http://www.fai.org/gliding/gac/files/flatearth.htm
        /// </summary>
        /// <param name="Planet"></param>
        /// <param name="loc_a"></param>
        /// <param name="loc_b"></param>
        /// <returns></returns>
        public static Curve CalculateDistance(Ellipsoid Planet, Location loc_a, Location loc_b)
        {
            double a = Planet.SemiMajorAxis.Meters, b = Planet.SemiMinorAxis.Meters, f = Planet.Flattening;
            // L is the longitude difference on the ellipsoid; U1 and U2 are the reduced latitudes
            // of the two points.
            double L = loc_b.Longitude.Radians - loc_a.Longitude.Radians;
            double U1 = Math.Atan((1 - f) * Math.Tan(loc_a.Latitude.Radians));
            double U2 = Math.Atan((1 - f) * Math.Tan(loc_b.Latitude.Radians));
            double sinU1 = Math.Sin(U1), cosU1 = Math.Cos(U1);
            double sinU2 = Math.Sin(U2), cosU2 = Math.Cos(U2);
            
            // lambdaP starts at 2π so the first test succeeds. iterLimit is pre-decremented in the
            // condition, so the body runs at most 19 times. Convergence ends the loop through the
            // first test and leaves iterLimit above 0. Running out drives it to exactly 0, which
            // the check below turns into an exception.
            double lambda = L, lambdaP = 2 * Math.PI;
            int iterLimit = 20;
            double sinLambda = 0, cosLambda = 0, sinSigma = 0, cosSigma = 0, sigma = 0, sinAlpha = 0, cos2Alpha = 0, cos2SigmaM =0;
            while ( Math.Abs(lambda - lambdaP) > 1E-12 && (--iterLimit > 0))
            {
                sinLambda = Math.Sin(lambda);
                cosLambda = Math.Cos(lambda);
                sinSigma = Math.Sqrt((cosU2 * sinLambda) * (cosU2 * sinLambda) +
                                        (cosU1 * sinU2 - sinU1 * cosU2 * cosLambda) * (cosU1 * sinU2 - sinU1 * cosU2 * cosLambda));
                // A zero sinSigma would make the division below undefined, so a zero distance with
                // both azimuths 0 is returned at once; coincident points reach this case.
                if (sinSigma == 0)
                {
                    Length result_dist = new Length(0, Length.UOM.METERS);
                    Angle result_angle = new Angle(0.0, Angle.MODE.RADIANS);
                    return new Curve(result_dist, result_angle,result_angle);
                }
                cosSigma = sinU1 * sinU2 + cosU1 * cosU2 * cosLambda;
                sigma = Math.Atan2(sinSigma, cosSigma);
                sinAlpha = cosU1 * cosU2 * sinLambda / sinSigma;
                cos2Alpha = 1 - sinAlpha * sinAlpha;
                // cos2Alpha is 0 for a geodesic along the equator, where the division would fail,
                // so cos2SigmaM is set to 0 there.
                cos2SigmaM = cos2Alpha == 0 ? 0 : cosSigma - 2 * sinU1 * sinU2 / cos2Alpha;
                double C = f / 16.0 * cos2Alpha * (4 + f * (4 - 3 * cos2Alpha));
                lambdaP = lambda;
                lambda = L + (1 - C) * f * sinAlpha * (sigma + C * sinSigma * (cos2SigmaM + C * cosSigma * (-1 + 2 * cos2SigmaM * cos2SigmaM)));
            }

            if (iterLimit == 0)
            {
                throw new ConvergenceException("failed to converge");
            }

            // The series terms use the converged cos2Alpha, sinSigma, cosSigma and cos2SigmaM from
            // the last pass.
            double uSq = cos2Alpha * (a * a - b * b) / (b * b);
            double A = 1 + uSq / 16384.0 * (4096.0 + uSq * (-768 + uSq * (320.0 - 175.0 * uSq)));
            double B = uSq / 1024.0 * (256.0 + uSq * (-128.0 + uSq * (74.0 - 47.0 * uSq)));
            double deltaSigma = B * sinSigma * (cos2SigmaM + B / 4.0 * (cosSigma * (-1 + 2 * cos2SigmaM * cos2SigmaM) -
                                    B / 6.0 * cos2SigmaM * (-3 + 4 * sinSigma * sinSigma) * (-3 + 4 * cos2SigmaM * cos2SigmaM)));

            // s is the geodesic length in meters.
            double s = b * A * (sigma - deltaSigma);
            Length dist = new Length(s, Length.UOM.METERS);

            // atan2 gives -π..π and negatives are shifted into 0..2π; for a point due east on the
            // equator the azimuth is π/2.
            double forwardAz = Math.Atan2(cosU2 * Math.Sin(lambda), cosU1 * sinU2 - sinU1 * cosU2 * Math.Cos(lambda));
            forwardAz +=  (forwardAz < 0.0 ? 2 * Math.PI : 0.0);
            // Adding π turns the azimuth at loc_b into the direction back toward loc_a, giving
            // 0..2π; the Angle constructor folds 2π to 0. In the due-east equator case it is π/2 +
            // π = 3π/2, pointing west.
            double reverseAz = Math.Atan2(cosU1 * Math.Sin(lambda), -sinU1 * cosU2 + cosU1 * sinU2 * Math.Cos(lambda)) + Math.PI;
            reverseAz += (reverseAz < 0.0 ? 2 * Math.PI : 0.0);
            Angle az = new Angle(forwardAz, Angle.MODE.RADIANS);
            Angle rev_az = new Angle(reverseAz, Angle.MODE.RADIANS);
            return new Curve(dist, az, rev_az);
        }

        /// <summary>
        /// This static method calculates the bearing between two locations given as parameters.
        /// </summary>
        /// <param name="loc1"></param>
        /// <param name="loc2"></param>
        /// <returns></returns>
        public static Angle CalculateBearing(Location loc1, Location loc2)
        {
            double lat1 = loc1.Latitude.Radians;
            double lat2 = loc2.Latitude.Radians;

            double lon1 = loc1.Longitude.Radians;
            double lon2 = loc2.Longitude.Radians;

            double bearing = Math.Atan2(Math.Sin(lon2 - lon1) * Math.Cos(lat2),
                Math.Cos(lat1) * Math.Sin(lat2) - Math.Sin(lat1) * Math.Cos(lat2) * Math.Cos(lon2 - lon1));
            // atan2 already lies in -π..π, so % 2π leaves it unchanged and a westward bearing
            // stays negative: due west along the equator gives -π/2.
            return new Angle(bearing % (2 * Math.PI), Angle.MODE.RADIANS);
        }
        #endregion
    }

    /// <summary>
    /// Thrown by CalculateDistance when lambda does not converge; with no access modifier the class
    /// is internal to its assembly.
    /// </summary>
    class ConvergenceException : Exception
    {
        /// <summary>
        /// Writes the message to the console as the exception is built, before it is thrown.
        /// </summary>
        public ConvergenceException(string str) : base(str)
        {
            Console.WriteLine(str);
        }
    }
}
