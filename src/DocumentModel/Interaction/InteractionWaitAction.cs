/*
 * Interaction action that pauses for a number of milliseconds, 1000 by default. Setting the time
 * raises ActionChanged only when the value really changes. The value is shown as "{0} ms" inside
 * the "Wait {0}" description, and it is saved and loaded through the context indexer under the
 * "wait_time" key, after the base class state.
 */
using System;
using Quaratia.International;
using Quaratia.DocumentModel.Saving;

namespace Quaratia.DocumentModel.Interaction
{
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    internal class InteractionWaitAction : InteractionAction
    {
        /// <summary>
        /// Persistence key, shared by CommitObjectData and LoadObjectData so that both use the same
        /// name.
        /// </summary>
        private const string WAIT_TIME = "wait_time";
        private int _WaitTime = 1000;

        public InteractionWaitAction(PackageObject owner)
            : base(owner)
        {
        }

        public InteractionWaitAction(PackageObject owner, Guid id)
            : base(owner, id)
        {
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public int WaitTime
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return _WaitTime; }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set
            {
                // No range check is made, so zero or negative times are stored as given.
                if (WaitTime != value)
                {
                    _WaitTime = value;
                    OnActionChanged(EventArgs.Empty);
                }
            }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string WaitTimeText
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return string.Format(Local.GetString("{0} ms"), WaitTime); }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string Description
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return string.Format(Local.GetString("Wait {0}"), WaitTimeText); }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string EditorText
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return string.Format(Local.GetString("Wait {0}"), "<a>Time(ms)</a>"); }
        }


        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string TypeName
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return "Quaratia:InteractionWaitAction"; }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void CommitObjectData()
        {
            base.CommitObjectData();

            AssociatedContext[WAIT_TIME] = _WaitTime;
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void LoadObjectData()
        {
            base.LoadObjectData();

            // The stored value is unboxed straight to int. A missing key or a value of another
            // type makes this throw.
            _WaitTime = (int)AssociatedContext[WAIT_TIME];
        }
    }
}
