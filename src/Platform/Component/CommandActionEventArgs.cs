/*
 * Event data carrying one Command, set only by the constructor and read-only to handlers
 * afterwards.
 */
using System;
using Quaratia.Platform.Component.Commands;

namespace Quaratia.Platform.Component
{
    class CommandActionEventArgs : EventArgs
    {
        public CommandActionEventArgs(Command c)
        {
            Command = c;
        }

        public Command Command
        {
            get;
            private set;
        }
    }
}
