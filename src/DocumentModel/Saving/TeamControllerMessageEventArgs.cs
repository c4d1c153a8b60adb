/*
 * Carries a team controller's message to event handlers: the constructor stores the string, and
 * the read-only Message property returns it unchanged.
 */
using System;

namespace Quaratia.DocumentModel.Saving
{
    /// <summary>
    /// Carries a text message from the team controller.
    /// </summary>
    public class TeamControllerMessageEventArgs : EventArgs
    {
        /// <summary>
        /// Assigned only in the constructor, so handlers cannot alter the message.
        /// </summary>
        private string _Message;

        public TeamControllerMessageEventArgs(string message)
        {
            _Message = message;
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public string Message
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return _Message; }
        }
    }
}
