/*
 * Reads each product's activation state through ActivationXmlSerialization and decides whether its
 * requirements are met. The query methods deserialize the stored list on every call and only read
 * its flags. ValidateProduct confirms the install once, using the installed-program lookup and the
 * registry. It then re-runs requirement checks, stores the product again and raises Handler with a
 * result and a remedy map. Requirement results stay on the Requirement objects, so later calls
 * skip requirements that already passed unless RecheckAll is set.
 */
using Microsoft.Win32;
using Norlario.Logging;
using Norlario.Network.Messaging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace Norlario.Mockingbird
{
    public class Activation
    {
        
        /// <summary>
        /// Starting with an empty handler lets Handler be invoked without a null check when nobody
        /// has subscribed.
        /// </summary>
        public static event EventHandler Handler = (sender, e) => { };
        private const string LocalMachineSoftware = @"HKEY_LOCAL_MACHINE\SOFTWARE";
        /// <summary>
        /// Inserted after HKEY_LOCAL_MACHINE\SOFTWARE on a 64-bit OS, before the product's relative
        /// registry path.
        /// </summary>
        private const string WowNode = @"\Wow6432Node";

        /* METHODS */
        public static List<Product> GetActiveProducts()
        {
            // Reads only the stored IsValidated flag; no validation is run here.
            var list = new List<Product>();
            var products = ActivationXmlSerialization.Deserialize();
            foreach (var product in products.Products)
            {
                if (product.IsValidated)
                    list.Add(product);
            }

            return list;
        }

        public static List<string> GetActiveProductNames()
        {
            var list = new List<string>();
            var products = ActivationXmlSerialization.Deserialize();
            foreach (var product in products.Products)
            {
                if (product.IsValidated)
                    list.Add(product.Name);
            }
            return list;
        }

        /// <summary>
        /// Uses string.Equals, an ordinal, case-sensitive comparison, and returns the first match
        /// or null.
        /// </summary>
        public static Product GetProductByName(string ProductName)
        {
            var products = ActivationXmlSerialization.Deserialize();
            foreach (var product in products.Products)
            {
                if (ProductName.Equals(product.Name))
                    return product;
            }
            return null;
        }

        /// <summary>
        /// Each product is stored and raises Handler on its own; the boolean results are discarded.
        /// </summary>
        public static void ValidateAllProducts(bool RecheckAll)
        {
            var products = ActivationXmlSerialization.Deserialize();
            foreach (var product in products.Products)
            {
                ValidateProduct(product, RecheckAll);
            }
        }

        /* Validates the passed Product by verifying requirements are met
         */
        /// <summary>
        /// Validates the passed Product by verifying requirements are met
        /// </summary>
        /// <param name="Product">Product</param>
        /// <param name="RecheckAll">Recheck all previously verified requirements</param>
        /// <returns>True if successful</returns>
        public static bool ValidateProduct(Product Product, bool RecheckAll)
        {
            Dictionary<string, Uri> remediate = new Dictionary<string, Uri>();
            // This early return neither stores the product nor raises Handler.
            if (Product.IsValidated && RecheckAll == false)
                return true;
            // Install verification is never redone once it succeeds, even with RecheckAll. A
            // product that is not registry-visible is never verified here, so GetResult reports
            // FAILURE for it.
            if (!Product.IsInstallVerified)
            {
                if (Product.IsRegistryVisible)
                {
                    var p = InstalledProgramUtilities.GetInstalledProgram(Product, true);
                    if (p != null)
                    {
                        Product.IsInstallVerified = true;
                        // For example, on a 64-bit OS a relative path "\A\B" gives
                        // "HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\A\B".
                        var regpath = LocalMachineSoftware +
                        (OsUtilities.CurrentOs.Is64BitOperatingSystem ? WowNode : "") + Product.RelativeRegistryPath;
                        var installdir = (string)Registry.GetValue(regpath, Product.RegistryKey, null);
                        // A missing or empty registry value leaves the previous InstallRootDir in
                        // place.
                        if (string.IsNullOrEmpty(installdir) == false)
                            Product.InstallRootDir = installdir;
                    }
                    else
                    {
                        remediate.Add("Cannot find product installation", null);
                    }
                }
            }
            var passed = true;
            foreach (var req in Product.Requirements)
            {
                // Requirements that passed earlier are skipped unless RecheckAll is set.
                if (req.Passed == false || RecheckAll == true)
                {
                    try
                    {

                        CheckRequirement(Product, req);
                        if (req.Passed == false)
                        {
                            passed = false;
                            // A duplicate RemedyText, or a null or malformed RemedyUri, throws
                            // here. The catch below still marks the run failed, but no remedy is
                            // recorded.
                            remediate.Add(req.RemedyText, new Uri(req.RemedyUri));
                        }

                    }
                    catch (Exception exc)
                    {
                        Log.GetLogger().LogWriter(LogLevels.Message, LogSeverities.Error, exc.Message + "\r\n" + exc.StackTrace);
                        passed = false;
                    }
                }
            }
            // IsValidated reflects only the requirements checked in this run and ignores install
            // verification.
            Product.IsValidated = passed;
            ActivationXmlSerialization.SerializeProduct(Product);
            
            ActivationResultEventArgs activationEvent = new ActivationResultEventArgs(Product, GetResult(Product));
            activationEvent.Remedy = remediate;
            Handler(null, activationEvent);
            // The return value can differ from IsValidated because it requires a verified install
            // and also counts requirements skipped in this run.
            return (Product.IsInstallVerified && AllRequirementsPassed(Product));
        }

        /// <summary>
        /// Checks the install first, so a validated product without a verified install is still
        /// FAILURE. A verified but unvalidated product yields PARTIAL_SUCCESS.
        /// </summary>
        private static ActivationEnums.ResultType GetResult(Product Product)
        {
            if (!Product.IsInstallVerified)
                return ActivationEnums.ResultType.FAILURE;
            else if (Product.IsValidated)
                return ActivationEnums.ResultType.SUCCESS;
            else if (Product.IsInstallVerified && !Product.IsValidated)
                return ActivationEnums.ResultType.PARTIAL_SUCCESS;
            else
                return ActivationEnums.ResultType.FAILURE;
        }

        /* Checks a verification requirement against said product and sets the
         * appropriate requirement validation bits
         */
        private static void CheckRequirement(Product Product, Requirement Requirement)
        {
            // A pass from an earlier check holds only if this check passes again.
            Requirement.Passed = false;

            if (Requirement.Type == ActivationEnums.RequirementType.INSTALLED)
            {
                // Every program matching the name is tested. When several qualify, the last one
                // sets PassDate and VersionFound.
                var productList = InstalledProgramUtilities.GetInstalledPrograms(Requirement.Name);
                foreach (var program in productList)
                {
                    // Versions are compared part by part, so "2.10" is newer than "2.9" and "10.0"
                    // newer than "2.5.1". A non-numeric version throws, which the caller catches.
                    if (program != null &&
                        (ToVersion(program.Version) >= ToVersion(Requirement.MinVersion)))
                    {
                        Requirement.Passed = true;
                        Requirement.PassDate = DateTime.Now;
                        Requirement.VersionFound = program.DisplayName + " " + program.Version;
                    }
                }
            }


            // No separator is inserted, so "C:\App" plus "\bin\a.dll" gives "C:\App\bin\a.dll".
            if (Requirement.Type == ActivationEnums.RequirementType.FILE &&
                !string.IsNullOrEmpty(Requirement.FileLocation) &&
                File.Exists(Product.InstallRootDir + Requirement.FileLocation))
            {
                var fileName = new FileInfo(Product.InstallRootDir + Requirement.FileLocation);
                var fileVer = FileVersionInfo.GetVersionInfo(fileName.FullName).ProductVersion;
                if (Product.Name.Contains("X-Plane"))
                {
                    // Dots are removed, so a FileVersion of "11.50" becomes "1150". MinVersion
                    // must be written in the same dot-less form.
                    fileVer = FileVersionInfo.GetVersionInfo(fileName.FullName).FileVersion.Replace(".",string.Empty);
                }
                // Versions are compared as doubles, not part by part, so "2.10" reads as 2.1. If
                // either value fails to parse, the requirement stays failed and PassDate and
                // VersionFound are left unchanged.
                if (double.TryParse(fileVer, out double productVer)
                    && double.TryParse(Requirement.MinVersion, out double minVer))
                {
                    if (productVer >= minVer)
                        Requirement.Passed = true;
                    // PassDate and VersionFound record the file found even when its version is
                    // below the minimum.
                    Requirement.PassDate = DateTime.Now;
                    Requirement.VersionFound = fileName.Name + " " + fileVer;
                }

            }
        }

        /// <summary>
        /// Missing parts count as zero, so "10" is read as 10.0.0.0 and "2.5" equals "2.5.0".
        /// </summary>
        private static Version ToVersion(string VersionText)
        {
            // System.Version needs at least two parts, so "10" becomes "10.0".
            var version = new Version(VersionText.Contains(".") ? VersionText : VersionText + ".0");
            // Build and Revision are -1 when absent. Without the clamp, "2.5" would compare lower
            // than "2.5.0".
            return new Version(version.Major, version.Minor, Math.Max(version.Build, 0), Math.Max(version.Revision, 0));
        }

        /// <summary>
        /// A product with no requirements counts as passed.
        /// </summary>
        private static bool AllRequirementsPassed(Product Product)
        {
            var passed = true;
            foreach (var req in Product.Requirements)
                passed = passed && req.Passed;
            return passed;
        }

        
    }
}
