/*
 * Carries an authentication type with the user name and password it uses.
 */
using System.Windows;

namespace Quaratia.Platform.Storage.RevisionTracking {
   public class AuthenticationInfo {
      public AuthenticationType AuthenticationType { get; set; }
      public string UserName { get; set; }
      public string Password { get; set; }
   }
}
