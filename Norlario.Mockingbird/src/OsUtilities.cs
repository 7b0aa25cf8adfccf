using System;

namespace Norlario.Mockingbird
{
    public class OsUtilities
    {
        /// <summary>
        /// The operating system this program runs on.
        /// </summary>
        public static OsUtilities CurrentOs { get; } = new OsUtilities();

        public bool Is64BitOperatingSystem { get { return Environment.Is64BitOperatingSystem; } }
    }
}
