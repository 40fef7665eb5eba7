using System;

namespace VisuNetCC.Annotations
{
    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Default combines bits 1, 2 and 4 to make 7; it leaves out
        /// InstantiatedNoFixedConstructorSignature, which is 8.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,

        /// <summary>
        /// The values are distinct powers of two so they can be combined as flags.
        /// </summary>
        Access = 1,

        Assign = 2,

        InstantiatedWithFixedConstructorSignature = 4,

        InstantiatedNoFixedConstructorSignature = 8,
    }

    /// <summary>
    /// Specify what is considered to be used implicitly.
    /// </summary>
    [Flags]
    public enum ImplicitUseTargetFlags
    {
        /// <summary>
        /// Default is the same as Itself, 1. WithMembers is 3, and WithInheritors must be added
        /// separately.
        /// </summary>
        Default = Itself,

        Itself = 1,

        /// <summary>
        /// Members of the type marked with the attribute are considered used.
        /// </summary>
        Members = 2,

        /// <summary>
        /// Inherited entities are considered used.
        /// </summary>
        WithInheritors = 4,

        /// <summary>
        /// Entity marked with attribute and all its members considered used.
        /// </summary>
        WithMembers = Itself | Members,
    }
}
