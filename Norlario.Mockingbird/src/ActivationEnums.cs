namespace Norlario.Mockingbird
{
    public class ActivationEnums
    {
        /// <summary>
        /// INSTALLED is checked against the registry's uninstall entries, FILE against a file's
        /// version under the product's install folder.
        /// </summary>
        public enum RequirementType { INSTALLED, FILE }

        public enum ResultType { SUCCESS, PARTIAL_SUCCESS, FAILURE }
    }
}
