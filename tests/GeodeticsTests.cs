/*
 * Checks the geodetics types against fixed values: angle sign rules, conversion and arithmetic,
 * latitude and longitude folding, text formats, length units, ellipsoid flattening, and the
 * ellipsoidal distance, destination and bearing calculations. Two survey points form a round trip.
 * The distance test derives a distance and azimuths between them, and the destination test starts
 * from the first point with those values and must land on the second. The last argument to
 * Assert.Equal is the number of decimal places compared.
 */
using System;
using Norlario.Geodetics;
using Xunit;

namespace Norlario.Tests
{
    public class GeodeticsTests
    {
        /// <summary>
        /// These are degrees, minutes and seconds, and the negative degree value makes the whole
        /// latitude southern.
        /// </summary>
        private static readonly Location FlindersPeak = new Location(new Latitude(-37, 57, 3.72030), new Longitude(144, 25, 29.52440));
        private static readonly Location Buninyong = new Location(new Latitude(-37, 39, 10.15610), new Longitude(143, 55, 35.38390));

        [Fact]
        public void AnglesApplyTheSignRuleConvertAndCompute()
        {
            // The sign of the degrees applies to minutes and seconds too. So -10° 30' is -10.5,
            // not -9.5, and 36" adds another 0.01 in the same direction.
            Assert.Equal(-10.5, new Angle(-10, 30).Degrees, 12);
            Assert.Equal(-10.51, new Angle(-10, 30, 36).Degrees, 12);
            // With zero degrees the sign is carried by the minutes: -30' is -0.5°.
            Assert.Equal(-0.5, new Angle(0, -30).Degrees, 12);
            Assert.Equal(Math.PI, new Angle(180, Angle.MODE.DEGREES).Radians, 12);
            Assert.Equal(90, new Angle(Math.PI / 2, Angle.MODE.RADIANS).Degrees, 12);
            // -370 loses a full turn and keeps its sign, giving -10 rather than 350.
            Assert.Equal(-10, new Angle(-370, Angle.MODE.DEGREES).Degrees, 12);
            // Sums and differences wrap the same way: 350 + 20 = 370 becomes 10, while 10 - 40 =
            // -30 stays negative.
            Assert.Equal(10, (new Angle(350, Angle.MODE.DEGREES) + new Angle(20, Angle.MODE.DEGREES)).Degrees, 12);
            Assert.Equal(-30, (new Angle(10, Angle.MODE.DEGREES) - new Angle(40, Angle.MODE.DEGREES)).Degrees, 12);
            Assert.True(new Angle(Math.PI, Angle.MODE.RADIANS) > new Angle(179, Angle.MODE.DEGREES));
            // Equality compares the angle itself, regardless of the unit it was constructed in.
            Assert.Equal(new Angle(180, Angle.MODE.DEGREES), new Angle(Math.PI, Angle.MODE.RADIANS));
        }

        /// <summary>
        /// Past a pole the latitude reflects back. 100 gives 180 - 100 = 80. -200 becomes 160 after
        /// adding a turn, then 180 - 160 = 20. 300 becomes -60, and -300 becomes 60.
        /// </summary>
        [Theory]
        [InlineData(100, 80)]
        [InlineData(-200, 20)]
        [InlineData(300, -60)]
        [InlineData(-300, 60)]
        public void LatitudeFoldsPastThePoles(double given, double expected)
        {
            Assert.Equal(expected, new Latitude(given, Angle.MODE.DEGREES).Degrees, 9);
        }

        /// <summary>
        /// Longitude shifts by whole turns into the range -180 to 180, and 180 itself is kept
        /// rather than turned into -180.
        /// </summary>
        [Theory]
        [InlineData(190, -170)]
        [InlineData(-200, 160)]
        [InlineData(180, 180)]
        public void LongitudeWrapsIntoRange(double given, double expected)
        {
            Assert.Equal(expected, new Longitude(given, Angle.MODE.DEGREES).Degrees, 9);
        }

        [Fact]
        public void CoordinatesPrintAsDmDmsAndGps()
        {
            // 0.25° is 15', and 0.5125° is 30.75', which is 30' 45". The GPS form is degrees and
            // minutes run together, then a comma and the hemisphere letter. Longitude degrees are
            // padded to three digits.
            Assert.Equal("S 33° 15.0000'", new Latitude(-33.25, Angle.MODE.DEGREES).ToStringDM());
            Assert.Equal("N 45° 30' 45.0000\"", new Latitude(45.5125, Angle.MODE.DEGREES).ToStringDMS());
            Assert.Equal("4530.0000,N", new Latitude(45.5, Angle.MODE.DEGREES).ToStringGPS());
            Assert.Equal("W 073° 30.0000'", new Longitude(-73.5, Angle.MODE.DEGREES).ToStringDM());
            Assert.Equal("12015.0000,E", new Longitude(120.25, Angle.MODE.DEGREES).ToStringGPS());
            Assert.Equal("Lat: N 45° 30' 45.0000\", Lon: W 073° 30' 45.0000\"",
                new Location(45.5125, -73.5125, Angle.MODE.DEGREES).ToString());
        }

        [Fact]
        public void LengthsConvertCompareAndAdd()
        {
            // A nautical mile is 1852 m and a foot 0.3048 m, about 6076.115 ft. Subtracting 1000 m
            // from a nautical mile leaves 852 m.
            Assert.Equal(1852 / 0.3048, new Length(1, Length.UOM.NAUTICAL_MILES).Feet, 9);
            Assert.Equal(1.0, new Length(1609.344, Length.UOM.METERS).Miles, 12);
            Assert.Equal(1610.344, (new Length(1, Length.UOM.MILES) + new Length(1, Length.UOM.METERS)).Meters, 9);
            Assert.Equal(852, (new Length(1, Length.UOM.NAUTICAL_MILES) - new Length(1000, Length.UOM.METERS)).Meters, 9);
            // A mile is 5280 ft, so it exceeds 5000 ft. Equality holds across units, as with
            // angles.
            Assert.True(new Length(1, Length.UOM.MILES) > new Length(5000, Length.UOM.FEET));
            Assert.True(new Length(1, Length.UOM.MILES) == new Length(1609.344, Length.UOM.METERS));
        }

        [Fact]
        public void EllipsoidsDeriveFlattening()
        {
            // GRS80 is checked to fewer places than WGS84. Equal semi-axes give zero flattening,
            // so the inverse flattening is positive infinity rather than an exception.
            Assert.Equal(298.257223563, Ellipsoid.WGS84.InverseFlattening, 6);
            Assert.Equal(298.257222101, Ellipsoid.GRS80.InverseFlattening, 5);
            Assert.Equal(1 / 299.3249646, Ellipsoid.AIRY.Flattening, 9);
            Assert.True(double.IsPositiveInfinity(new Ellipsoid(1, 1, Length.UOM.MILES).InverseFlattening));
        }

        [Fact]
        public void DistanceMatchesVincentysPublishedExample()
        {
            // Expected values are 54972.271 m, an azimuth of 306° 52' 5.37" and a reverse azimuth
            // of 127° 10' 25.07", compared to the millimetre and to 1e-5 degree.
            Curve curve = GeoCalc.CalculateDistance(Ellipsoid.WGS84, FlindersPeak, Buninyong);

            Assert.Equal(54972.271, curve.Distance.Meters, 3);
            Assert.Equal(new Angle(306, 52, 5.37).Degrees, curve.Azimuth.Degrees, 5);
            Assert.Equal(new Angle(127, 10, 25.07).Degrees, curve.ReverseAzimuth.Degrees, 5);
        }

        [Fact]
        public void DistanceFromAPointToItselfIsZero()
        {
            // The copy constructor gives an equal but separate point. Zero distance must come with
            // an azimuth of 0.
            Curve curve = GeoCalc.CalculateDistance(Ellipsoid.WGS84, FlindersPeak, new Location(FlindersPeak));

            Assert.Equal(0, curve.Distance.Meters);
            Assert.Equal(0, curve.Azimuth.Degrees);
        }

        [Fact]
        public void NearlyAntipodalPointsDoNotConverge()
        {
            // These points are half a degree short of antipodal, where the iteration fails to
            // converge. The exception is identified only by its type name.
            Location start = new Location(0, 0, Angle.MODE.DEGREES);
            Location end = new Location(0.5, 179.7, Angle.MODE.DEGREES);

            Exception ex = Assert.ThrowsAny<Exception>(() => GeoCalc.CalculateDistance(Ellipsoid.WGS84, start, end));
            Assert.Equal("ConvergenceException", ex.GetType().Name);
        }

        [Fact]
        public void DestinationFromFlindersPeakIsBuninyong()
        {
            // Seven decimal places of a degree is about a centimetre on the ground.
            Location end = GeoCalc.CalculateDestination(Ellipsoid.WGS84, FlindersPeak,
                new Angle(306, 52, 5.37), new Length(54972.271, Length.UOM.METERS));

            Assert.Equal(Buninyong.Latitude.Degrees, end.Latitude.Degrees, 7);
            Assert.Equal(Buninyong.Longitude.Degrees, end.Longitude.Degrees, 7);
        }

        /// <summary>
        /// Bearings are signed: due east is 90, due north 0, and due west -90 rather than 270.
        /// </summary>
        [Theory]
        [InlineData(0, 10, 90)]
        [InlineData(10, 0, 0)]
        [InlineData(0, -10, -90)]
        public void BearingPointsFromTheFirstLocationToTheSecond(double lat, double lon, double expected)
        {
            Angle bearing = GeoCalc.CalculateBearing(new Location(0, 0, Angle.MODE.DEGREES), new Location(lat, lon, Angle.MODE.DEGREES));

            Assert.Equal(expected, bearing.Degrees, 9);
        }
    }
}
