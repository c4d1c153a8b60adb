using System;
using System.Runtime.InteropServices;
//  extending the List Node class
//  implementing IListHead Interface
namespace Quaratia.Legacy.Version3_1.Collections {
    /// <summary>
    /// ListHead
    /// </summary>
    [Serializable()]
    internal class ListHead:ListNode, IListHead {
        #region Contructors
        /// <summary>
        /// Needed so the head can be created empty; all list behavior comes from ListNode.
        /// </summary>
        public ListHead() {}
        #endregion
    }
}
