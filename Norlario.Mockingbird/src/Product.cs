using System;
using System.Collections.Generic;

namespace Norlario.Mockingbird
{
    /// <summary>
    /// One product in Activation.xml with its requirements and what validation found.
    /// </summary>
    [Serializable]
    public class Product
    {
        /// <summary>
        /// Matched against the DisplayName of the registry's uninstall entries.
        /// </summary>
        public string Name { get; set; }
        public bool IsRegistryVisible { get; set; }
        /// <summary>
        /// Below HKEY_LOCAL_MACHINE\SOFTWARE, starting with a backslash.
        /// </summary>
        public string RelativeRegistryPath { get; set; }
        /// <summary>
        /// The value under RelativeRegistryPath that holds the install folder.
        /// </summary>
        public string RegistryKey { get; set; }
        public string InstallRootDir { get; set; }
        public bool IsInstallVerified { get; set; }
        public bool IsValidated { get; set; }
        public List<Requirement> Requirements { get; set; } = new List<Requirement>();
    }
}
