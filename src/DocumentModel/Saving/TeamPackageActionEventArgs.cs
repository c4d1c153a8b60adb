using System;
using System.Collections.Generic;
using Quaratia.Linq.Collections;

namespace Quaratia.DocumentModel.Saving
{
    /// <summary>
    /// Carries the team package actions of one update, each a package id with what happened to it.
    /// The list is copied, so the caller may clear its own list after raising the event.
    /// </summary>
    public class TeamPackageActionEventArgs : EventArgs
    {
        private List<AxPair<Guid, TeamPackageAction>> _Actions;

        public TeamPackageActionEventArgs(Guid packageId, TeamPackageAction action)
        {
            _Actions = new List<AxPair<Guid, TeamPackageAction>>();
            _Actions.Add(new AxPair<Guid, TeamPackageAction>(packageId, action));
        }

        public TeamPackageActionEventArgs(IEnumerable<AxPair<Guid, TeamPackageAction>> actions)
        {
            _Actions = new List<AxPair<Guid, TeamPackageAction>>(actions);
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public IEnumerable<AxPair<Guid, TeamPackageAction>> Actions
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return _Actions; }
        }
    }
}
