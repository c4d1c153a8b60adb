/*
 * Tests team projects, where each DocumentFile is driven through its own TeamController against a
 * Subversion repository. The first test creates a project from one blank document and checks it
 * out into a second folder for another blank document. It then locks, renames, commits, updates,
 * reverts and exports, checking each change from the other copy. The second test starts svnserve
 * on a free loopback port with a single user and checks that credentials set on an NSvnProvider
 * let it create and list a folder. Each team change sits between BeginOperations and
 * EndOperations(true).
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;
using Moq;
using Quaratia.DocumentModel;
using Quaratia.DocumentModel.Saving;
using Quaratia.DocumentModel.Saving.Team;
using Quaratia.Platform;
using Quaratia.Platform.Storage.RevisionTracking;
using Quaratia.Platform.Win32.Storage.RevisionTracking.NSvn;
using Xunit;

namespace Quaratia.Tests
{
    /// <summary>Team projects: documents shared through a Subversion repository on this machine.</summary>
    [Collection("Platform")]
    public class TeamProjectTests
    {
        /// <summary>
        /// a blank standard design document, whose first sitemap page (Children[0].Children[0]) the
        /// first test expects to be named "Page 1"
        /// </summary>
        private static DocumentFile NewDocument()
        {
            var file = new DocumentFile();
            DesignDocument.CreateBlankDesignDocument(file, DesignDocumentType.Standard);
            return file;
        }

        private static string PageName(DocumentFile file, Guid page)
        {
            return file.Document.GetPackageInfo(page).PackageName;
        }

        [Fact]
        public void TwoCopiesOfATeamProjectShareChangesLocksAndReverts()
        {
            // the registered platform is a mock, and each request for a revision tracking provider
            // builds a new NSvnProvider
            var platform = ModelPlatform.Register();
            platform.Setup(p => p.GetRevisionTrackingProvider()).Returns(() => new NSvnProvider());
            // the program's folder, where its default settings are, is the tests' own (not the test host's)
            var files = new Mock<IApplicationFiles>();
            files.Setup(f => f.DefaultSettingsPath).Returns(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DefaultSettings"));
            // read before ApplicationFiles is replaced on the next line, so the temporary path
            // still comes from the platform's own files
            files.Setup(f => f.RunningInstanceTemporaryPath).Returns(platform.Object.ApplicationFiles.RunningInstanceTemporaryPath);
            platform.Setup(p => p.ApplicationFiles).Returns(files.Object);
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            // a file URL into the temporary folder, so both copies reach the repository without a
            // server
            var repo = "file://" + Path.Combine(dir, "repo");
            string error;

            var fileOne = NewDocument();
            var one = new DocumentFile.TeamController(fileOne);
            Assert.True(one.OpenTeamProject(one.CreateTeamProject("Shop", Path.Combine(dir, "one"), repo), out error), error);
            var fileTwo = NewDocument();
            var two = new DocumentFile.TeamController(fileTwo);
            // two's blank document is replaced by the checked-out project, which is why a page id
            // taken from fileOne resolves in fileTwo
            Assert.True(two.OpenTeamProject(two.GetTeamProject("Shop", repo, Path.Combine(dir, "two")), out error), error);
            var page = fileOne.Document.Sitemap.GetObjectAsGuidFromNode(fileOne.Document.Sitemap.Tree.Children[0].Children[0]);
            Assert.Equal("Page 1", PageName(fileTwo, page));
            Assert.True(two.GetTeamPackageInfo(page).IsCheckedIn);

            // one checks the page out, renames it and checks it in; two sees the lock, then the change
            one.BeginOperations();
            // the page id is passed as an array; the same call shape locks the global variables
            // further on
            one.LockPackage(new[] { page }, "renaming");
            one.EndOperations(true);
            Assert.True(one.GetTeamPackageInfo(page).IsCheckOut);
            // an empty begin/end pair on two refreshes its view of the repository, which is how it
            // learns of one's lock
            two.BeginOperations();
            two.EndOperations(true);
            Assert.True(two.GetTeamPackageInfo(page).IsExternalCheckOut);
            // offline, where the repository's locks are not read, one's own lock is not broken
            var svn = new NSvnProvider();
            Assert.DoesNotContain(svn.GetStatus(new AxUri(Path.Combine(dir, "one", "DO_NOT_EDIT", "SVN")), false), i => i.LockInfo.LockBroken);
            Assert.DoesNotContain(svn.GetStatus(new AxUri(Path.Combine(dir, "two", "DO_NOT_EDIT", "SVN")), true), i => i.LockInfo.LockStolen);
            fileOne.Document.GetPackageInfo(page).PackageName = "Cart";
            one.BeginOperations();
            DocumentSyncReport report;
            // the rename exists only in the document model until this step writes it out; the
            // report it fills is handed to Commit
            one.PrepCommitDesignDocument(new[] { page }, out report);
            one.Commit(new[] { page }, "Cart", report, true);
            one.EndOperations(true);
            Assert.True(one.GetTeamPackageInfo(page).IsCheckedIn);

            IEnumerable<PackageInfo> added, deleted, deletedHere;
            // two has not updated yet, so its document package shows as outdated
            var status = two.GetSharedProjectStatus(out added, out deleted, out deletedHere);
            Assert.True(status.Single(p => p.PackageId == fileTwo.Document.PackageId).IsOutdated);
            two.BeginOperations();
            two.UpdateProject();
            two.EndOperations(true);
            Assert.Equal("Cart", PageName(fileTwo, page));
            Assert.False(two.GetTeamPackageInfo(page).IsExternalCheckOut);
            // the newest history entry comes first and carries the commit message
            Assert.Equal("Cart", two.GetProjectHistory().First().Message);

            // two checks the global variables out, adds one, reverts it and checks them back in
            var variables = fileTwo.Document.GlobalVariableSet.PackageId;
            two.BeginOperations();
            two.LockPackage(new[] { variables }, "adding");
            two.EndOperations(true);
            fileTwo.Document.GlobalVariableSet.AddGlobalVariable("Total");
            // the added variable reaches the working copy only through this sync, so IsModified is
            // checked after it
            two.SyncWorkingDirectory(new[] { variables });
            two.BeginOperations();
            Assert.True(two.GetTeamPackageInfo(variables).IsModified);
            // revert comes before unlock within the same bracket, so the lock is given up only
            // once the change is gone
            two.RevertPackages(new[] { variables });
            two.UnlockPackages(new[] { variables });
            two.EndOperations(true);
            // only the blank document's single variable is left once the revert is done
            Assert.Equal(new[] { "OnLoadVariable" }, fileTwo.Document.GlobalVariableSet.GlobalVariableNames);
            Assert.True(two.GetTeamPackageInfo(variables).IsCheckedIn);

            // the project as it stands in the repository, as a zip
            var zip = Path.Combine(dir, "Shop.rp");
            // exports the head revision; GetPackageZipPath gives backslashes, while zip entry
            // names use forward slashes
            one.ExportProjectToRPFile(one.ProviderUri, RevisionTag.Head, zip);
            using (var archive = new ZipFile(zip))
                Assert.NotNull(archive.GetEntry(DocumentFile.GetPackageZipPath(page, "Quaratia:Page").Replace('\\', '/')));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void TheCredentialsSetOnTheProviderAnswerTheServer()
        {
            ModelPlatform.Register();
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            var repo = Path.Combine(dir, "repo");
            // svnadmin and svnserve are started by name, so they are found through the PATH
            Process.Start(new ProcessStartInfo("svnadmin", "create " + repo) { UseShellExecute = false }).WaitForExit();
            // a server on this machine that lets in only its one user, in a realm of its own, so that no stored password answers
            File.WriteAllText(Path.Combine(repo, "conf", "svnserve.conf"), "[general]\nanon-access = none\nauth-access = write\npassword-db = passwd\nrealm = " + Guid.NewGuid() + "\n");
            File.WriteAllText(Path.Combine(repo, "conf", "passwd"), "[users]\nann = secret\n");
            // port 0 lets the system choose a free port, and the listener is stopped so that
            // svnserve can bind to it
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            var url = "svn://127.0.0.1:" + port + "/";
            free.Stop();
            var server = Process.Start(new ProcessStartInfo("svnserve", "-d --foreground --listen-host 127.0.0.1 --listen-port " + port + " -r " + repo) { UseShellExecute = false });
            try
            {
                // up to 50 tries 100 ms apart, about five seconds, and the test goes on even if
                // the server never answers
                for (int i = 0; i < 50 && !CanConnect(port); i++)
                    Thread.Sleep(100);
                var provider = new NSvnProvider { AuthenticationCredentials = new AuthenticationInfo { AuthenticationType = AuthenticationType.UserNameAndPassword, UserName = "ann", Password = "secret" } };
                provider.MakeDirectory(url + "Shop", "new project");
                // each listed URL loses any trailing slash and keeps its last segment, so
                // ".../Shop/" gives "Shop"
                Assert.Equal(new[] { "Shop" }, provider.ListContents(new AxUri(url)).Select(u => u.ToString().TrimEnd('/').Split('/', '\\').Last()));
            }
            finally
            {
                // the server is killed and the folder deleted even when an assertion fails
                server.Kill();
                server.WaitForExit();
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// true as soon as a TCP connection opens; a SocketException means nothing is listening on
        /// the port yet
        /// </summary>
        private static bool CanConnect(int port)
        {
            try
            {
                using (new TcpClient("127.0.0.1", port))
                    return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }
    }
}
