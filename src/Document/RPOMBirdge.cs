/*
 * Wraps a loaded DocumentFile as the root RPDocument and gives read access to its sitemap and
 * master map trees, its annotation property names, its package info, and its pages or masters by
 * handle. Load opens the file, and if that fails it throws the loader's message instead of
 * returning null. The static constructor registers Win32 platform services and a rich-text style
 * retriever before the type is first used, so even the static Load runs with them in place. The
 * two tree maps are built on first access and cached in fields for later reads. Pair is a plain
 * mutable holder of two values.
 */
using System;
using System.Collections.Generic;
using Quaratia.DocumentModel;
using Quaratia.DocumentModel.Saving;

namespace Quaratia.Document
{
    public class RPDocument : RPPackage
    {
                       
        /********************** Public *****************************/

        public static RPDocument Load(string filename)
        {
            DocumentFile df = new DocumentFile();
            df.FileLockingEnabled = false;
            string msg = null;
            // The loader reports failure through its return value and puts the reason in msg.
            bool ok = df.Load(filename, out msg);
            if (ok)
            {
                return new RPDocument(df);
            }
            else
            {
                // That reason becomes the text of a plain Exception, so callers never receive a
                // null document from Load.
                throw new Exception(msg);
            }
        }

        protected override bool ShouldCleanupWrappedObject
        {
            get { return _ShouldCleanupWrappedObject; }
        }

        /// <summary>
        /// The iterator is lazy, so the document is read each time the sequence is enumerated, not
        /// when the property is read.
        /// </summary>
        public IEnumerable<string> WidgetAnnotationPropertyNames
        {
            get
            {
                var dd = GetObjectTypedAs<DesignDocument>();
                foreach (var pn in dd.DiagramObjectAnnotationFieldSet.PropertyKey.PropertyNames)
                {
                    yield return pn.Name;
                }
            }
        }

        public IEnumerable<string> DiagramPackageAnnotationPropertyNames
        {
            get
            {
                var dd = GetObjectTypedAs<DesignDocument>();
                // Same pattern as WidgetAnnotationPropertyNames, but reading the field set for
                // page fragments.
                foreach (var pn in dd.PageFragmentAnnotationFieldSet.PropertyKey.PropertyNames)
                {
                    yield return pn.Name;
                }
            }
        }

        /// <summary>
        /// Built on first access and then reused, so the wrapper keeps returning the same RPTreeMap
        /// instance.
        /// </summary>
        public RPTreeMap Sitemap { get { return _Sitemap ?? (_Sitemap = new RPTreeMap(_File.Document.Sitemap)); } }

        public RPTreeMap Mastermap { get { return _Mastermap ?? (_Mastermap = new RPTreeMap(_File.Document.MasterMap)); } }

        public RPPackageInfo GetPackageInfo(RPPackageHandle pkgId)
        {
            PackageInfo pi = _File.Document.GetPackageInfo(pkgId.Value);
            // An id unknown to the document gives null rather than an exception.
            if (pi == null)
                return null;

            // Master infos are wrapped in the RPMasterPackageInfo subtype so callers can test for
            // it; every other info gets the base wrapper.
            if (pi is MasterPackageInfo)
            {
                return new RPMasterPackageInfo((MasterPackageInfo) pi);
            }
            else
            {
                return new RPPackageInfo(pi);
            }
        }
        public RPPackage LoadPackage(RPPackageHandle pkgId)
        {
            // The id is tried as a page first, and only if that returns null as a master; if
            // neither finds a package the method returns null.
            PackageObject po = _File.LoadPackage(pkgId.Value, "Quaratia:Page", false);
            if (po == null)
                po = _File.LoadPackage(pkgId.Value, "Quaratia:Master", false);

            if (po == null)
                return null;

            if (po is Master)
                return new RPMaster((Master)po, this);

            if (po is Page)
                return new RPPage((Page)po, this);

            // A package that is neither Master nor Page also yields null.
            return null;
        }

        public IEnumerable<string> PageNamesContainingMaster(RPPackageHandle pkgId)
        {
            // Only the names (keys) of the name-to-id map are returned and the ids are dropped.
            var d = _File.Document.PageNameToIdContainingMaster(pkgId.Value);
            return d.Keys;
        }

        public IEnumerable<string> MasterNamesContainingMaster(RPPackageHandle pkgId)
        {
            var d = _File.Document.MasterNameToIdContainingMaster(pkgId.Value);
            return d.Keys;
        }

        /********************** Implementation *********************/
        #region Implementation
       

        static RPDocument()
        {
            Platform.Win32.W32PlatformServices ps = new Platform.Win32.W32PlatformServices();
            Platform.AxPlatform.RegisterPlatformServiceProvider(ps);
            Platform.AxPlatform.PlatformServices.ApplicationFiles.Initialize();
            Platform.AxPlatform.PlatformServices.ApplicationFiles.PerformMaintenance();
            Platform.AxAttributedString.StyleRetriever = new Quaratia.DocumentModel.RichTextStyleRetriever();
        }

        bool _ShouldCleanupWrappedObject = true;
        /// <summary>
        /// The base gets the document with a null second argument; the DocumentFile is kept so
        /// LoadPackage and the maps can reach it.
        /// </summary>
        internal RPDocument(DocumentFile docFile) : base(docFile.Document, null)
        {
            _File = docFile;
        }

        DocumentFile _File;

        RPTreeMap _Sitemap;
        RPTreeMap _Mastermap;

        #endregion

    }

    public struct Pair<TFirst, TSecond>
    {
        public Pair(TFirst first, TSecond second)
        {
            First = first;
            Second = second;
        }

        public TFirst First;
        public TSecond Second;
    }
}
