using System;

namespace Norlario.Mockingbird
{
    /// <summary>
    /// One thing a product needs: an installed program (Name matched against the uninstall
    /// entries) or a file (FileLocation under the install folder), each at MinVersion or above.
    /// </summary>
    [Serializable]
    public class Requirement
    {
        public string Name { get; set; }
        public ActivationEnums.RequirementType Type { get; set; }
        public string MinVersion { get; set; }
        public string FileLocation { get; set; }
        public string RemedyText { get; set; }
        public string RemedyUri { get; set; }
        public bool Passed { get; set; }
        public DateTime PassDate { get; set; }
        public string VersionFound { get; set; }
    }
}
