/*
 * Tests product activation against real registry entries and the product file beside the test
 * assembly, so the process needs rights to write HKLM. The constructor adds two uninstall entries
 * and an install folder value, and subscribes to the static Activation.Handler so each test
 * collects its own result events. Dispose undoes all of this and writes back the product file text
 * read when the instance was created, because validation saves products into that file. xUnit
 * creates a new instance for each test, so no state carries over between tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Norlario.Mockingbird;
using Xunit;

namespace Norlario.Tests
{
    /// <summary>
    /// Each test writes its uninstall entries and install folder into the registry and removes
    /// them after, and puts the product file back as it was.
    /// </summary>
    public class MockingbirdTests : IDisposable
    {
        /// <summary>
        /// The trailing backslash lets subkey names be appended directly.
        /// </summary>
        private const string Uninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
        /// <summary>
        /// On a 64-bit system the key goes under Wow6432Node. The test products name it by the
        /// relative path \NorlarioTests, and the saved InstallRootDir shows it is found there.
        /// </summary>
        private static readonly string ProductKey = @"SOFTWARE" + (OsUtilities.CurrentOs.Is64BitOperatingSystem ? @"\Wow6432Node" : "") + @"\NorlarioTests";
        private static readonly string ProductFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Activation.xml");
        /// <summary>
        /// This is read when the instance is created, before the test can change the file, so
        /// Dispose restores the exact prior text.
        /// </summary>
        private readonly string productFileText = File.ReadAllText(ProductFile);
        private readonly List<ActivationResultEventArgs> results = new List<ActivationResultEventArgs>();

        public MockingbirdTests()
        {
            AddUninstallEntry("NorlarioTestProduct", "Norlario Test Product", "1.0");
            AddUninstallEntry("NorlarioTestRuntime", "Norlario Test Runtime", "2.5.1");
            // The stored folder has no trailing separator. This lets the saved InstallRootDir
            // equal it, and the relative path \Norlario.Tests.dll resolve to this assembly.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ProductKey))
                key.SetValue("InstallDir", AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/'));
            Activation.Handler += Collect;
        }

        public void Dispose()
        {
            Activation.Handler -= Collect;
            Registry.LocalMachine.DeleteSubKeyTree(Uninstall + "NorlarioTestProduct");
            Registry.LocalMachine.DeleteSubKeyTree(Uninstall + "NorlarioTestRuntime");
            Registry.LocalMachine.DeleteSubKeyTree(ProductKey);
            File.WriteAllText(ProductFile, productFileText);
        }

        private void Collect(object sender, EventArgs e)
        {
            // Results are appended in the order they are raised, which later tests rely on when
            // indexing.
            results.Add((ActivationResultEventArgs)e);
        }

        private static void AddUninstallEntry(string key, string displayName, string version)
        {
            // CreateSubKey opens an existing key, so calling this again for the same key
            // overwrites the version. The downgrade test relies on this.
            using (RegistryKey entry = Registry.LocalMachine.CreateSubKey(Uninstall + key))
            {
                entry.SetValue("DisplayName", displayName);
                entry.SetValue("DisplayVersion", version);
            }
        }

        private static Product TestProduct(string name, string minRuntimeVersion)
        {
            // The INSTALLED requirement is matched against uninstall display names with the given
            // minimum. The FILE requirement is resolved under the install folder with minimum 3.4.
            // Each requirement carries remedy text and a link that appear in the result when it
            // fails.
            Product product = new Product() { Name = name, IsRegistryVisible = true, RelativeRegistryPath = @"\NorlarioTests", RegistryKey = "InstallDir" };
            product.Requirements.Add(new Requirement() { Name = "Norlario Test Runtime", Type = ActivationEnums.RequirementType.INSTALLED, MinVersion = minRuntimeVersion, RemedyText = "Update the runtime", RemedyUri = "https://norlario.example/runtime" });
            product.Requirements.Add(new Requirement() { Name = "tests", Type = ActivationEnums.RequirementType.FILE, MinVersion = "3.4", FileLocation = @"\Norlario.Tests.dll", RemedyText = "Rebuild the tests", RemedyUri = "https://norlario.example/tests" });
            return product;
        }

        [Fact]
        public void ValidatedProductIsSavedAndListed()
        {
            // The installed runtime 2.5.1 meets the minimum 2.4.10, and the test assembly meets
            // 3.4, so the result is SUCCESS with no remedies.
            Assert.True(Activation.ValidateProduct(TestProduct("Norlario Test Product", "2.4.10"), false));

            ActivationResultEventArgs result = results.Single();
            Assert.Equal(ActivationEnums.ResultType.SUCCESS, result.Result);
            Assert.Empty(result.Remedy);
            Product saved = Activation.GetProductByName("Norlario Test Product");
            Assert.True(saved.IsValidated);
            Assert.Equal(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/'), saved.InstallRootDir);
            // VersionFound holds the name found followed by its version.
            Assert.Equal("Norlario Test Runtime 2.5.1", saved.Requirements[0].VersionFound);
            Assert.Equal("Norlario.Tests.dll 3.5", saved.Requirements[1].VersionFound);
            Assert.Contains("Norlario Test Product", Activation.GetActiveProductNames());
            Assert.Contains(Activation.GetActiveProducts(), p => p.Name == "Norlario Test Product");
            // The other product listed in the file, with no install here, must not appear among
            // the active ones.
            Assert.DoesNotContain("Norlario Mockingbird", Activation.GetActiveProductNames());
        }

        [Fact]
        public void MissingInstallFailsAndLowVersionPartlySucceeds()
        {
            // With no uninstall entry by this name the product is not installed, so validation
            // fails outright.
            Assert.False(Activation.ValidateProduct(TestProduct("Norlario Absent Product", "2.4.0"), false));
            // The product is installed but runtime 2.5.1 is below 2.6.0. The result is partial
            // success, and only that requirement's remedy is listed.
            Assert.False(Activation.ValidateProduct(TestProduct("Norlario Test Product", "2.6.0"), false));

            Assert.Equal(ActivationEnums.ResultType.FAILURE, results[0].Result);
            Assert.True(results[0].Remedy.ContainsKey("Cannot find product installation"));
            Assert.Equal(ActivationEnums.ResultType.PARTIAL_SUCCESS, results[1].Result);
            Assert.Equal(new Uri("https://norlario.example/runtime"), results[1].Remedy["Update the runtime"]);
            Assert.False(results[1].Remedy.ContainsKey("Cannot find product installation"));
            // The failed revalidation overwrote the saved product, which is no longer validated.
            Assert.False(Activation.GetProductByName("Norlario Test Product").IsValidated);
        }

        [Fact]
        public void ValidateAllProductsChecksEveryProductInTheFile()
        {
            // Validating once saves the test product into the file so the full pass includes it.
            // Its event is then cleared.
            Activation.ValidateProduct(TestProduct("Norlario Test Product", "2.4.0"), false);
            results.Clear();

            Activation.ValidateAllProducts(true);

            // Events follow the order of products in the file. The product with no install fails
            // and the test product passes.
            Assert.Equal(new[] { "Norlario Mockingbird", "Norlario Test Product" }, results.Select(r => r.Product.Name));
            Assert.Equal(ActivationEnums.ResultType.FAILURE, results[0].Result);
            Assert.Equal(ActivationEnums.ResultType.SUCCESS, results[1].Result);

            // After a downgrade the earlier pass no longer holds.
            AddUninstallEntry("NorlarioTestRuntime", "Norlario Test Runtime", "2.3");
            // With the runtime now at 2.3 and the minimum at 2.4.0, the second pass raises events
            // at indexes 2 and 3, and the test product's event becomes partial success.
            Activation.ValidateAllProducts(true);
            Assert.Equal(ActivationEnums.ResultType.PARTIAL_SUCCESS, results[3].Result);
        }

        [Fact]
        public void SimulatorDataBecomesPositionData()
        {
            // Airspeed is in meters per second: 100 times 1.94384 gives 194.384 kn. Angles stay in
            // degrees, and the altitude of 1524 m passes through unchanged.
            FsxEnums.FSX_Simulation_Data data = new FsxEnums.FSX_Simulation_Data()
            {
                AirspeedTrue = 100, TrackTrue = 270.5, Latitude = -37.5, Longitude = 144.25, MagneticVariation = -11.5, PlaneAltitude = 1524
            };

            PositionData position = FsxDataConverter.GetPositionData(data);

            Assert.Equal(194.384, position.Airspeed, 3);
            Assert.Equal(270.5, position.TrackTrue.Degrees, 12);
            Assert.Equal(-37.5, position.Latitude.Degrees, 12);
            Assert.Equal(144.25, position.Longitude.Degrees, 12);
            Assert.Equal(-11.5, position.MagneticVariation.Degrees, 12);
            Assert.Equal(1524, position.MetersAboveMsl);
        }
    }
}
