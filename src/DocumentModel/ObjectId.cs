using System;

namespace Quaratia.DocumentModel
{
    namespace Saving
    {
        /// <summary>
        /// Wraps a Guid as a Keyable. KeyValue exposes the Guid boxed as IComparable, so keys
        /// compare by Guid ordering.
        /// </summary>
        internal class ObjectId : Keyable
        {
            /// <summary>
            /// This field is readonly, so it is fixed by the constructor and never changes
            /// afterwards, whatever Value is later set to.
            /// </summary>
            private readonly System.Guid _KeyValue;
            /// <summary>
            /// Gets the value.
            /// </summary>
            /// <value>The value.</value>
            [System.Runtime.InteropServices.ComVisible(true)]
            public System.Guid Value {
                [System.Runtime.InteropServices.ComVisible(true)]
                get;
                private set;
            }

            /// <summary>
            /// Gets a value that represents the key's value.
            /// </summary>
            /// <value>The key value.</value>
            [System.Runtime.InteropServices.ComVisible(true)]
            public override IComparable KeyValue { [System.Runtime.InteropServices.ComVisible(true)] get { return _KeyValue; } }

            /// <summary>
            /// Initializes a new instance of the <see cref="ObjectId"/> class.
            /// </summary>
            /// <param name="id">The id.</param>
            public ObjectId(System.Guid id) {
                Value = id;
                _KeyValue = id;
            }
            [System.Runtime.InteropServices.ComVisible(true)]
            public void ResetObjectId(System.Guid newId) {
                Value = newId;
            }
        }
    }

}
