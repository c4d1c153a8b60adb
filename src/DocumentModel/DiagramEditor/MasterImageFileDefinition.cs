/*
 * Identifies an image by master id, object id and sub-identifier, and tests two such identities
 * for equality field by field.
 */
using System;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel.DiagramEditor
{
	public class MasterImageFileDefinition
	{
		public MasterImageFileDefinition(Guid masterId, Guid objId, string subIdentifier)
		{
			this.MasterId = masterId;
			this.ObjectId = objId;
			this.SubIdentifier = subIdentifier;
		}

        [ComVisible(true)]
		public Guid MasterId
		{
            [ComVisible(true)]
            get;
            [ComVisible(true)]
            set;
		}

        [ComVisible(true)]
		public Guid ObjectId
		{
            [ComVisible(true)]
            get;
            [ComVisible(true)]
            set;
		}

        [ComVisible(true)]
		public string SubIdentifier
		{
            [ComVisible(true)]
            get;
            [ComVisible(true)]
            set;
		}

        /// <summary>
        /// Returns true only when the other is non-null and all three values match. Sub-identifiers
        /// are compared by string value, so two null sub-identifiers are equal, while null against
        /// an empty string is not.
        /// </summary>
        [ComVisible(true)]
		public bool IsSameAs(MasterImageFileDefinition otherMasterImageFile)
		{
			if (otherMasterImageFile == null)
				return false;
			if (this.MasterId != otherMasterImageFile.MasterId)
				return false;
			if (this.ObjectId != otherMasterImageFile.ObjectId)
				return false;
			if (this.SubIdentifier != otherMasterImageFile.SubIdentifier)
				return false;

			return true;
		}
	}
}
