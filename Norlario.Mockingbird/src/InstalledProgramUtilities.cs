/*
 * Searches the machine-wide uninstall entries in the registry, under both the native key and the
 * Wow6432Node key, for programs whose display name contains a given text, and returns each one's
 * name and version. GetInstalledProgram narrows that list for a product, taking the first entry
 * that matches exactly or, when exact is false, by substring.
 */
using Microsoft.Win32;
using System.Collections.Generic;

namespace Norlario.Mockingbird
{
    public class InstalledProgramUtilities
    {
        /// <summary>
        /// The keys are searched in this order, so native entries come before Wow6432Node ones in
        /// the result. A program registered in both views appears twice.
        /// </summary>
        private static readonly string[] UninstallKeys =
        {
            @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall",
            @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall"
        };

        /// <summary>
        /// Every uninstall entry whose DisplayName contains name, from both registry views.
        /// </summary>
        public static List<InstalledProgram> GetInstalledPrograms(string name)
        {
            var list = new List<InstalledProgram>();
            foreach (var uninstallKey in UninstallKeys)
            {
                using (var key = Registry.LocalMachine.OpenSubKey(uninstallKey))
                {
                    // A key that does not exist, such as Wow6432Node on a 32-bit system, is
                    // skipped instead of failing the whole search.
                    if (key == null)
                        continue;
                    foreach (var entryName in key.GetSubKeyNames())
                    {
                        using (var entry = key.OpenSubKey(entryName))
                        {
                            var displayName = entry.GetValue("DisplayName") as string;
                            // string.Contains is ordinal and case-sensitive. Entries without a
                            // string DisplayName are ignored, and Version is null when
                            // DisplayVersion is absent or not a string.
                            if (displayName != null && displayName.Contains(name))
                                list.Add(new InstalledProgram() { DisplayName = displayName, Version = entry.GetValue("DisplayVersion") as string });
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// The first uninstall entry named exactly as the product (containing its name when exact
        /// is false), or null.
        /// </summary>
        public static InstalledProgram GetInstalledProgram(Product Product, bool exact)
        {
            foreach (var program in GetInstalledPrograms(Product.Name))
            {
                // With exact false the first substring match wins. A product named "Foo" can
                // therefore return "Foo Runtime" if that entry is listed first.
                if (!exact || program.DisplayName == Product.Name)
                    return program;
            }
            return null;
        }
    }
}
