/*
 * Wraps a reference to a master placed on a diagram and resolves the RPMaster it points at on
 * first read, caching the result. It also reports whether the instance is in background mode, and
 * reduces a list of instances to one master per package handle.
 */
using System;
using System.Collections.Generic;
using Quaratia.DocumentModel;
using Quaratia.DocumentModel.Objects;

namespace Quaratia.Document.Widgets
{
    public class RPMasterInstance : RPWidget
    {
        /// <summary>
        /// A separate flag is needed because _Master can stay null after resolving (no referred
        /// master, or a circular chain), so null cannot mean "not resolved yet".
        /// </summary>
        private bool _IsMasterSet;
        private RPMaster _Master;
        internal RPMasterInstance(ReferenceDiagramObject rdo)
            : base(rdo)
        {
        }

        private void SetMaster()
        {
            var obj = this.GetObjectTypedAs<ReferenceDiagramObject>();

            // A missing master or a circular chain of references leaves Master null, and that null
            // is cached like a real result.
            if (obj.ReferredMaster != null && !obj.HasCircularChain)
            {
                // Needs ParentDiagram.Package.Document to be set by the time Master is first read.
                _Master = new RPMaster(obj.ReferredMaster,ParentDiagram.Package.Document);
            }

            _IsMasterSet = true;
        }
        public RPMaster Master
        {
            get
            {
                //Use Lazy Initialization to set the master object
                if(!_IsMasterSet)
                {
                    SetMaster();
                }

                return _Master;
            }
        }
        
        //Whether the instance is in Normal mode or Background mode
        public RPMasterMode Mode 
        {
            get
            {
                var obj = this.GetObjectTypedAs<ReferenceDiagramObject>();

                if(obj.IsBackground)
                {
                    return RPMasterMode.Background;
                }

                return RPMasterMode.Normal;
            }
        }

        //Gets the unique set of masters from a list of masters. 
        public static List<RPMaster> GetUniqueMasters(List<RPMasterInstance> instances)
        {
            List<RPMaster> retValue = new List<RPMaster>();
            
            List<RPPackageHandle> uniqueIDs = new List<RPPackageHandle>();

            foreach (RPMasterInstance instance in instances)
            {
                // Instances without a master are skipped, and a master whose package handle has
                // been seen before is dropped, so instances that refer to A, B, A give [A, B] in
                // the order first seen.
                if(instance.Master != null && !uniqueIDs.Contains(instance.Master.PackageHandle))
                {
                    retValue.Add(instance.Master);
                    uniqueIDs.Add(instance.Master.PackageHandle);
                }
            }

            return retValue;
        }

        
    }
}
