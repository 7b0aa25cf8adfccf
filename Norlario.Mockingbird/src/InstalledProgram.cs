namespace Norlario.Mockingbird
{
    /// <summary>
    /// One of the registry's uninstall entries.
    /// </summary>
    public class InstalledProgram
    {
        public string DisplayName { get; set; }
        /// <summary>
        /// The entry's DisplayVersion.
        /// </summary>
        public string Version { get; set; }
    }
}
