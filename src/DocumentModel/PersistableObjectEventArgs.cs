using System;

namespace Quaratia.DocumentModel
{
    /// <summary>
    /// Carries the persisted object an event refers to. The object is fixed at construction.
    /// </summary>
    public class PersistableObjectEventArgs : EventArgs
    {
        private PersistableObject _Object;

        public PersistableObjectEventArgs(PersistableObject obj)
        {
            _Object = obj;
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public PersistableObject Object
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return _Object; }
        }
    }
}
