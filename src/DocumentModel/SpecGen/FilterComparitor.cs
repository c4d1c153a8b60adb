namespace Quaratia.DocumentModel.SpecGen
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Comparison of an annotation table filter. Saved as an int; the values 0 to 5 are walked in order to list them.
    /// </summary>
    public enum FilterComparitor
    {
        [ComVisible(true)]
        Equals = 0,

        [ComVisible(true)]
        DoesNotEqual = 1,

        [ComVisible(true)]
        Contains = 2,

        [ComVisible(true)]
        DoesNotContain = 3,

        [ComVisible(true)]
        IsOneOf = 4,

        [ComVisible(true)]
        IsNotOneOf = 5
    }
}
