// Stand-in for the NSvn authentication providers and credentials.
using System;
using System.Collections.Generic;

namespace NSvn.Core
{
    [Flags]
    public enum SslFailures
    {
        None = 0,
        NotYetValid = 1,
        Expired = 2,
        CertificateNameMismatch = 4,
        CertificateAuthorityUnknown = 8,
        Other = 16
    }

    public class SslServerCertificateInfo
    {
    }

    public class SimpleCredential
    {
        public SimpleCredential(string username, string password, bool maySave)
        {
            Username = username;
            Password = password;
            MaySave = maySave;
        }

        public string Username { get; private set; }
        public string Password { get; private set; }
        public bool MaySave { get; private set; }
    }

    public class SslServerTrustCredential
    {
        public SslFailures AcceptedFailures { get; set; }
        public bool MaySave { get; set; }
    }

    public class SslClientCertificateCredential
    {
    }

    public class SslClientCertificatePasswordCredential
    {
    }

    public delegate SimpleCredential SimplePromptDelegate(string realm, string username, bool maySave);
    public delegate SslServerTrustCredential SslServerTrustPromptDelegate(string realm, SslFailures failures, SslServerCertificateInfo info, bool maySave);
    public delegate SslClientCertificateCredential SslClientCertPromptDelegate(string realm, bool maySave);
    public delegate SslClientCertificatePasswordCredential SslClientCertPasswordPromptDelegate(string realm, bool maySave);

    /// <summary>
    /// A source of credentials. The file and Windows providers are the svn client's own
    /// credential store, which it reads by itself; the prompt providers are asked by Client
    /// when the client is refused.
    /// </summary>
    public class AuthenticationProvider
    {
        internal Delegate Prompt { get; private set; }
        internal int RetryLimit { get; private set; }

        AuthenticationProvider(Delegate prompt, int retryLimit)
        {
            Prompt = prompt;
            RetryLimit = retryLimit;
        }

        public static AuthenticationProvider GetWindowsSimpleProvider() { return new AuthenticationProvider(null, 0); }
        public static AuthenticationProvider GetSimpleProvider() { return new AuthenticationProvider(null, 0); }
        public static AuthenticationProvider GetUsernameProvider() { return new AuthenticationProvider(null, 0); }
        public static AuthenticationProvider GetSslServerTrustFileProvider() { return new AuthenticationProvider(null, 0); }
        public static AuthenticationProvider GetSslClientCertFileProvider() { return new AuthenticationProvider(null, 0); }
        public static AuthenticationProvider GetSslClientCertPasswordFileProvider() { return new AuthenticationProvider(null, 0); }

        public static AuthenticationProvider GetSimplePromptProvider(SimplePromptDelegate prompt, int retryLimit)
        {
            return new AuthenticationProvider(prompt, retryLimit);
        }

        public static AuthenticationProvider GetSslServerTrustPromptProvider(SslServerTrustPromptDelegate prompt)
        {
            return new AuthenticationProvider(prompt, 1);
        }

        public static AuthenticationProvider GetSslClientCertPromptProvider(SslClientCertPromptDelegate prompt, int retryLimit)
        {
            return new AuthenticationProvider(prompt, retryLimit);
        }

        public static AuthenticationProvider GetSslClientCertPasswordPromptProvider(SslClientCertPasswordPromptDelegate prompt, int retryLimit)
        {
            return new AuthenticationProvider(prompt, retryLimit);
        }
    }

    public class AuthenticationBaton
    {
        internal readonly List<AuthenticationProvider> Providers = new List<AuthenticationProvider>();

        public void Add(AuthenticationProvider provider)
        {
            Providers.Add(provider);
        }
    }
}
