/*
 * Tags the kind of a simple value: string, integer, single, double, Guid, Boolean or long. Long
 * takes 6, after Boolean, rather than sitting next to Integer in the numbering.
 */
namespace Quaratia.DocumentModel.Saving
{
	using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Fixed Types for Simple Data
    /// </summary>
    internal enum ScalarType
    {
        [ComVisible(true)]
        String = 0,

        [ComVisible(true)]
        Integer = 1,

        [ComVisible(true)]
        Single = 2,

        [ComVisible(true)]
        Double = 3,

        [ComVisible(true)]
        Guid = 4,

        [ComVisible(true)]
        Boolean = 5,

        [ComVisible(true)]
        Long = 6
    }
}
