/*
 * Runs a command-line driver that dispatches on the first argument to the geodetic calculations,
 * the simulator data converter, logging, pinging, UDP multicast send and listen, and product
 * activation, and prints the results to the console. Each branch also requires a specific argument
 * count. Anything that matches no branch prints the usage text and returns 1. Branches that report
 * through static events subscribe their console handler before starting the operation, so a fast
 * result is not missed.
 */
using System;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using Norlario.Geodetics;
using Norlario.Logging;
using Norlario.Mockingbird;
using Norlario.Network.Messaging;

namespace Norlario.Example
{
    /// <summary>
    /// Drives the four parts from the command line; the first argument picks what it does.
    /// </summary>
    public class Program
    {
        /// <summary>
        /// Square brackets mark optional arguments. These match the "&lt;= 2" length checks for
        /// listen and activate in Main.
        /// </summary>
        private const string Usage = @"Example.exe distance LAT1 LON1 LAT2 LON2
Example.exe destination LAT LON BEARING METERS
Example.exe fsx AIRSPEED_MPS TRACK LAT LON MAGVAR ALTITUDE_M
Example.exe log LEVEL SEVERITY TEXT
Example.exe ping
Example.exe listen [PORT]
Example.exe send PORT MESSAGE...
Example.exe activate [PRODUCT]";

        /// <summary>
        /// The invariant culture makes "1.5" mean one and a half on any locale. Bad text throws
        /// FormatException, which nothing here catches.
        /// </summary>
        private static double Number(string text)
        {
            return double.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Both strings are decimal degrees; Location applies its own range rules to them.
        /// </summary>
        private static Location Place(string lat, string lon)
        {
            return new Location(Number(lat), Number(lon), Angle.MODE.DEGREES);
        }

        public static int Main(string[] args)
        {
            // With no arguments the command is empty, which matches no branch and falls through to
            // the usage text.
            string command = args.Length > 0 ? args[0] : "";
            if (command == "distance" && args.Length == 5)
            {
                Location from = Place(args[1], args[2]), to = Place(args[3], args[4]);
                // The distance is measured on the WGS84 ellipsoid and printed in meters and
                // nautical miles. The bearing printed after it comes from a separate
                // CalculateBearing call that takes no ellipsoid.
                Curve curve = GeoCalc.CalculateDistance(Ellipsoid.WGS84, from, to);
                Console.WriteLine("Distance: {0:F3} m, {1:F3} nm", curve.Distance.Meters, curve.Distance.Nautical_Miles);
                Console.WriteLine("Azimuth: {0:F6}°, reverse azimuth: {1:F6}°", curve.Azimuth.Degrees, curve.ReverseAzimuth.Degrees);
                Console.WriteLine("Bearing: {0:F6}°", GeoCalc.CalculateBearing(from, to).Degrees);
            }
            else if (command == "destination" && args.Length == 5)
            {
                // Arguments are start latitude, start longitude, bearing in degrees and distance
                // in meters. The result is printed through Location's ToString.
                Location end = GeoCalc.CalculateDestination(Ellipsoid.WGS84, Place(args[1], args[2]),
                    new Angle(Number(args[3]), Angle.MODE.DEGREES), new Length(Number(args[4]), Length.UOM.METERS));
                Console.WriteLine(end);
            }
            else if (command == "fsx" && args.Length == 7)
            {
                // The six numbers fill the simulator record in the order of the usage line. The
                // converter turns airspeed from meters per second into knots, for example 100 m/s
                // becomes 194.384 kn.
                PositionData position = FsxDataConverter.GetPositionData(new FsxEnums.FSX_Simulation_Data()
                {
                    AirspeedTrue = Number(args[1]), TrackTrue = Number(args[2]), Latitude = Number(args[3]),
                    Longitude = Number(args[4]), MagneticVariation = Number(args[5]), PlaneAltitude = Number(args[6])
                });
                Console.WriteLine("Airspeed: {0:F2} kn, track: {1}, magnetic variation: {2}", position.Airspeed, position.TrackTrue, position.MagneticVariation);
                Console.WriteLine("Latitude: {0}, longitude: {1}, altitude: {2} m", position.Latitude.ToStringDMS(), position.Longitude.ToStringDMS(), position.MetersAboveMsl);
            }
            else if (command == "log" && args.Length == 4)
            {
                // Enum.Parse accepts member names (case-sensitive) or numeric strings. It throws
                // ArgumentException for an unknown name.
                LogMessage message = new LogMessage((LogLevels)Enum.Parse(typeof(LogLevels), args[1]),
                    (LogSeverities)Enum.Parse(typeof(LogSeverities), args[2]), args[3]);
                Console.WriteLine("Written: " + Log.WriteLog(message));
                // The reader covers today's file and is null when no file exists for the date,
                // which is why both cases are printed.
                using (var reader = Log.GetLogger().LogReader(DateTime.Now))
                    Console.Write(reader == null ? "No log for today" + Environment.NewLine : reader.ReadToEnd());
            }
            else if (command == "ping" && args.Length == 1)
            {
                PingTarget target = new PingTarget("PingHost", "Ping host", 3, 1000);
                PingReply reply = new PingSync().Ping(target);
                // A target that cannot be pinged yields a null reply rather than an exception, so
                // that case is printed as "not sent".
                Console.WriteLine("PingSync: " + (reply == null ? "not sent" : reply.Status.ToString()));
                ManualResetEvent answered = new ManualResetEvent(false);
                // The handler is attached before Ping starts because the reply arrives on another
                // thread. The event is static, so the lambda stays subscribed for the life of the
                // process.
                PingerAsync.ReplyHandler += (sender, e) =>
                {
                    Console.WriteLine("PingerAsync: " + ((PingCompletedEventArgs)e).Reply.Status);
                    answered.Set();
                };
                PingerAsync.Ping(target);
                // The wait lasts at most five seconds. The process returns 0 whether or not a
                // reply came.
                if (!answered.WaitOne(5000))
                    Console.WriteLine("PingerAsync: no reply");
            }
            else if (command == "listen" && args.Length <= 2)
            {
                UDPMulticastListener.Handler += (sender, e) =>
                {
                    UDPMessage message = ((UDPMessageArgs)e).getUDPMessage();
                    Console.WriteLine("{0} from {1}", message.getMessage(), message.getSource());
                };
                // Only the optional port is passed on, and the listener's own exit code becomes
                // the program's.
                return UDPMulticastListener.Main(args.Skip(1).ToArray());
            }
            else if (command == "send" && args.Length >= 3)
            {
                // Address and port are static and must be set before Main sends. The address comes
                // from the UdpAddress app setting, so a missing setting makes IPAddress.Parse
                // throw.
                UDPMulticastSender.Address = IPAddress.Parse(ConfigurationManager.AppSettings["UdpAddress"]);
                UDPMulticastSender.Port = int.Parse(args[1]);
                // Every argument after the port is a message, and each is sent as its own
                // datagram.
                return UDPMulticastSender.Main(args.Skip(2).ToArray());
            }
            else if (command == "activate" && args.Length <= 2)
            {
                // The handler prints each product's result and every remedy pair, from remedy text
                // to link. It is attached before validation so every result raised is shown.
                Activation.Handler += (sender, e) =>
                {
                    ActivationResultEventArgs result = (ActivationResultEventArgs)e;
                    Console.WriteLine("{0}: {1}", result.Product.Name, result.Result);
                    foreach (var remedy in result.Remedy)
                        Console.WriteLine("  {0} {1}", remedy.Key, remedy.Value);
                };
                // A named product is looked up first so that an unknown name returns 1 instead of
                // validating nothing.
                if (args.Length == 2)
                {
                    Product product = Activation.GetProductByName(args[1]);
                    if (product == null)
                    {
                        Console.WriteLine("No product named " + args[1]);
                        return 1;
                    }
                    Activation.ValidateProduct(product, true);
                }
                else
                {
                    Activation.ValidateAllProducts(true);
                }
                // The list is read after validation, so it reflects the results just printed.
                Console.WriteLine("Active products: " + string.Join(", ", Activation.GetActiveProductNames()));
            }
            else
            {
                Console.WriteLine(Usage);
                return 1;
            }
            return 0;
        }
    }
}
