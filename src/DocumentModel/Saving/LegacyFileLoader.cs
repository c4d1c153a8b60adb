/*
 * Turns a legacy-format file into a loaded DesignDocument in eight steps that the caller runs in
 * order, passing state from step to step only through the instance fields. Steps 1 to 4 hand the
 * work to the legacy FileIO, which writes its converted result to a temporary file named in the
 * constructor. Step 5 un-gzips that file into memory. Steps 6 and 7 rebuild and link the persisted
 * objects, and step 8 hands them out and drops the loaded state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using ICSharpCode.SharpZipLib.GZip;
using Quaratia.Platform;

namespace Quaratia.DocumentModel.Saving
{
    internal class LegacyFileLoader
    {
        [ComVisible(true)]
        public static bool IsLegacyFile(string fileName)
        {
            return Legacy.Version3_1.FileIO.IsLegacyFile(fileName);
        }

        public LegacyFileLoader()
        {
            // A GUID in "N" format (32 hex digits, no hyphens) plus ".rp" gives each loader its
            // own file in the application temp folder, so two loaders running at once don't share
            // a file.
            Guid g = Guid.NewGuid();
            _TempFileName = Path.Combine(
                 AxPlatform.PlatformServices.ApplicationFiles.AppTemporaryPath, 
                 String.Format("{0}.rp", g.ToString("N")));
        }

        [ComVisible(true)]
        public void Step1Prepare()
        {
            Legacy.Version3_1.FileIO.Step1PrepareFiles();
        }

        [ComVisible(true)]
        public void Step2LoadLegacyFile(string srcFile)
        {
            Legacy.Version3_1.FileIO.Step2LoadLegacyFile(srcFile);
        }

        [ComVisible(true)]
        public void Step3DoConversionStages()
        {
            Legacy.Version3_1.FileIO.Step3DoConversionStages();
        }

        [ComVisible(true)]
        public void Step4SaveFileTo()
        {
            Legacy.Version3_1.FileIO.Step4SaveFileTo(_TempFileName);
        }

        [ComVisible(true)]
        public void Step5LoadFileIntoMemory()
        {
            Stream srcStream = File.OpenRead(_TempFileName);
            // The compressed length is only a starting capacity; the stream grows as decompressed
            // bytes go past it.
            MemoryStream memStream = new MemoryStream((int)srcStream.Length);
            srcStream.Seek(0, SeekOrigin.Begin);
            GZipInputStream gzInputStream = new GZipInputStream(srcStream);
            byte[] chunk = new byte[4096];
            // Copies in 4096-byte chunks until Read returns 0; for example, 10000 decompressed
            // bytes arrive as 4096, 4096 and 1808.
            int numBytes = gzInputStream.Read(chunk, 0, chunk.Length);
            while (numBytes > 0)
            {
                memStream.Write(chunk, 0, numBytes);
                numBytes = gzInputStream.Read(chunk, 0, chunk.Length);
            }
            gzInputStream.Close();
            // Rewound so that Step6LoadContexts deserializes from the first byte.
            memStream.Seek(0, SeekOrigin.Begin);
            _MemLoaded = memStream;
        }

        [ComVisible(true)]
        public void Step6LoadContexts()
        {
            // This assumes the root context is a package context. ResetPackageIds reads each
            // context's PersistedObject, so it runs after CreateObjects.
            _RootPkgCtx = (PackagePersistenceContext)BinaryPersistenceIO.Load(_MemLoaded, 96f);
            _RootPkgCtx.CreateObjects();
            ResetPackageIds(_RootPkgCtx);
        }

        [ComVisible(true)]
        public void Step7ProcessContexts()
        {
            // Package objects are collected before references are processed, and the external
            // handles from the reference pass are not used here.
            this._PkgObjs = _RootPkgCtx.GetPackageObjects();
            IEnumerable<ExternalObjectHandle> refExts;
            PackagePersistenceContext.LoadAndProcessObjectReferences(_RootPkgCtx, true, out refExts);
            // Owners are set only after references are resolved, because the owner walk follows
            // each ObjectReference to the object it refers to.
            SetCorrectOwners(_RootPkgCtx);
            _RootPkgCtx.SortObjectContexts(false);
            _RootPkgCtx.BeginLoad();
            _RootPkgCtx.SortObjectContexts(true);
            _RootPkgCtx.FinishLoad();
        }

        [ComVisible(true)]
        public void Step8Finish(out DesignDocument document, out PackageObject[] pkgObjs)
        {
            // The loaded state is cleared after this, so a second call throws on the null root
            // context.
            document = (DesignDocument)_RootPkgCtx.RootObject;
            pkgObjs = _PkgObjs;
            _MemLoaded.Close();
            _RootPkgCtx = null;
            _MemLoaded = null;
        }

        /// <summary>
        /// Only contexts whose persisted object is a PackageObject are touched; all others are
        /// skipped.
        /// </summary>
        private static void ResetPackageIds(PackagePersistenceContext pkgCtx)
        {
            foreach (ObjectPersistenceContext objCtx in pkgCtx.ObjectContexts)
            {
                PackageObject pkgObj = objCtx.PersistedObject as PackageObject;
                if (pkgObj != null)
                {
                    pkgObj.ResetPackageId();
                }
            }
        }

        /// <summary>
        /// Walks a saved value depth-first and gives newOwner to each non-package object it reaches
        /// through ObjectReferences, including those inside lists and inside dictionary keys and
        /// values. Scalars, binary data and package references are leaves. A reference to another
        /// PackageObject stops the walk, so a package claims only what it reaches without crossing
        /// another package. resetAlready stops cycles, and an object with no context in the map
        /// yields null, which matches no branch.
        /// </summary>
        private static void ResetOwnersOnLinkedObjects(Saveable s, 
            PackageObject newOwner, Hashtable objectsToContexts, 
            Hashtable resetAlready)
        {
            if (s is Scalar || s is BinaryData)
            {
            }
            else if (s is PackageReference)
            {
            }
            else if (s is ObjectReference)
            {
                ObjectReference r = (ObjectReference)s;
                if (!r.IsNull && !resetAlready.ContainsKey(r.ReferredObject))
                {
                    PersistableObject obj = r.ReferredObject;
                    if (!(obj is PackageObject))
                    {
                        obj.SetOwner(newOwner);
                        resetAlready.Add(obj, new object());
                        ObjectPersistenceContext referredCtx = (ObjectPersistenceContext)objectsToContexts[obj];
                        ResetOwnersOnLinkedObjects(referredCtx, newOwner, objectsToContexts, resetAlready);
                    }
                }
            }
            else if (s is OrderedList)
            {
                OrderedList l = (OrderedList)s;
                foreach (Saveable child in l)
                {
                    ResetOwnersOnLinkedObjects(child, newOwner, objectsToContexts, resetAlready);
                }
            }
            else if (s is KeyedDictionary)
            {
                KeyedDictionary d = (KeyedDictionary)s;
                foreach (Keyable key in d.Keys)
                {
                    Saveable val = d.GetEntry(key);
                    ResetOwnersOnLinkedObjects(key, newOwner, objectsToContexts, resetAlready);
                    ResetOwnersOnLinkedObjects(val, newOwner, objectsToContexts, resetAlready);
                }
            }
        }

        private static void SetCorrectOwners(PackagePersistenceContext pkgCtx)
        {
            PersistableDocument doc = (PersistableDocument)pkgCtx.RootObject;
            Hashtable objToCtx = new Hashtable();
            foreach (ObjectPersistenceContext objCtx in pkgCtx.ObjectContexts)
            {
                // Hashtable.Add throws if two contexts hold the same object.
                objToCtx.Add(objCtx.PersistedObject, objCtx);
            }
            foreach (ObjectPersistenceContext objCtx in pkgCtx.ObjectContexts)
            {
                if (objCtx.PersistedObject is PackageObject)
                {
                    PackageObject obj = (PackageObject)objCtx.PersistedObject;
                    obj.SetParentDocument(doc);
                    // Each package gets a fresh set, so an object reachable from two packages ends
                    // up owned by whichever package is processed later.
                    Hashtable resetAlready = new Hashtable();
                    ResetOwnersOnLinkedObjects(objCtx, obj, objToCtx, resetAlready);
                }
            }
        }

        private string _TempFileName;
        private MemoryStream _MemLoaded;
        private PackagePersistenceContext _RootPkgCtx;
        private PackageObject[] _PkgObjs;
    }
}
