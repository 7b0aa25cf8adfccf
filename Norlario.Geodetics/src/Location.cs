/*
 * Pairs a Latitude and a Longitude into one point, the type GeoCalc reads and returns. Every
 * constructor builds new Latitude and Longitude objects from its arguments rather than keeping the
 * caller's, so a Location does not share them with its source.
 */
using System;

namespace Norlario.Geodetics
{
    [Serializable]   
    public class Location
    {
        #region "Declarations"
        Latitude latitude;
        Longitude longitude;
        #endregion

        #region "Constructors"
        public Location()
        {
            latitude = new Latitude();
            longitude = new Longitude();
        }

        public Location(Location loc_in)
        {
            latitude = new Latitude(loc_in.latitude);
            longitude = new Longitude(loc_in.Longitude);
        }

        public Location(Latitude lat, Longitude lon)
        {
            latitude = new Latitude(lat);
            longitude = new Longitude(lon);
        }

        public Location(Angle lat, Angle lon)
        {
            latitude = new Latitude(lat);
            longitude = new Longitude(lon);
        }

        /// <summary>
        /// Both values are read in the same mode; the next constructor lets latitude and longitude
        /// use different modes.
        /// </summary>
        public Location(double lat, double lon, Angle.MODE mode)
        {
            latitude = new Latitude(lat, mode);
            longitude = new Longitude(lon, mode);
        }

        public Location(double lat, Angle.MODE lat_mode, double lon, Angle.MODE lon_mode)
        {
            latitude = new Latitude(lat, lat_mode);
            longitude = new Longitude(lon, lon_mode);
        }
        #endregion
        public Latitude Latitude { get { return latitude;  } }
        public Longitude Longitude { get { return longitude; } }

        #region "ToString"
        public override string ToString()
        {
            // Joins each coordinate's ToStringDMS text into the form "Lat: ..., Lon: ...".
            System.Text.StringBuilder sbuilder = new System.Text.StringBuilder();
            sbuilder.Append("Lat: ");
            sbuilder.Append(latitude.ToStringDMS());
            sbuilder.Append(", Lon: ");
            sbuilder.Append(longitude.ToStringDMS());
            return sbuilder.ToString();
        }
        #endregion
    }
}
