using System;
using System.ComponentModel;

namespace Quaratia.DocumentModel.Saving
{
    /// <summary>
    /// Raised before a file is loaded. A handler that sets Cancel stops the load, and the loader
    /// reports CancelMessage as its error.
    /// </summary>
    public class FileLoadCancelEventArgs : CancelEventArgs
    {
        private string _FileName;

        public FileLoadCancelEventArgs(string fileName)
        {
            _FileName = fileName;
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public string FileName
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return _FileName; }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public string CancelMessage
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get;
            [System.Runtime.InteropServices.ComVisible(true)]
            set;
        }
    }
}
