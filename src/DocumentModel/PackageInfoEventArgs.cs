/*
 * Event data that carries one PackageInfo. The private setter means the info is set only in the
 * constructor.
 */
using System;

using Quaratia.DocumentModel.Saving;

namespace Quaratia.DocumentModel
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [Serializable]
    public class PackageInfoEventArgs : EventArgs
    {
        private PackageInfo _Info;

        [System.Runtime.InteropServices.ComVisible(true)]
        public PackageInfo Info
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return _Info; }
            private set { _Info = value; }
        }

        /// <summary>
        /// A null info is accepted and exposed unchanged.
        /// </summary>
        public PackageInfoEventArgs(PackageInfo info)
        {
            Info = info;
        }
    }

}
