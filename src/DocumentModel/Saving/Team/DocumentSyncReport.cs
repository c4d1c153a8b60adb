/*
 * Collects flags and lists describing what a sync between a working copy and the repository
 * changed, and sums them up in HasModifications.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;

namespace Quaratia.DocumentModel.Saving.Team
{
	/// <summary>
	/// Impacts synced between a working copy and the repository...
	/// not all syncing operations are interesting to report.
	/// </summary>
	public class DocumentSyncReport
	{
	    [ComVisible(true)]
		public bool HasModifications
		{
			// True if any of the six flags is set or either list is non-empty; e.g. a single added
			// dependent package id is enough.
			get { return _SitemapModified || _MasterListModified || _GeneratorListModified || PackageInfosModified || DPIModified || _AddedDependentPackageIds.Count > 0 || _DeletedPackageInfos.Count > 0 || GuidesModified; }
		}

	    [ComVisible(true)]
		public bool GuidesModified { get; set; }
	    [ComVisible(true)]
		public bool DPIModified { get; set; }

		private bool _SitemapModified = false;
		private bool _MasterListModified = false;
		private bool _GeneratorListModified = false;

	    [ComVisible(true)]
		public bool SitemapModified
		{
			get { return _SitemapModified; }
			set { _SitemapModified = value; }
		}

	    [ComVisible(true)]
		public bool MasterListModified
		{
			get { return _MasterListModified; }
			set { _MasterListModified = value; }
		}

	    [ComVisible(true)]
		public bool GeneratorListModified
		{
			get { return _GeneratorListModified; }
			set { _GeneratorListModified = value; }
		}

	    [ComVisible(true)]
		public bool PackageInfosModified { get; set; }

		/// <summary>
		/// Starts empty so HasModifications can read Count without a null check.
		/// </summary>
		private List<Guid> _AddedDependentPackageIds = new List<Guid>();
	    [ComVisible(true)]
		public IEnumerable<Guid> AddedDependentPackageIds
		{
			get { return _AddedDependentPackageIds; }
			// The setter copies the given sequence into a new list, so later changes to the
			// caller's collection do not reach the report; a null value throws.
			set { _AddedDependentPackageIds = new List<Guid>(value); }
		}

		private List<PackageInfo> _DeletedPackageInfos = new List<PackageInfo>();
	    [ComVisible(true)]
		public IEnumerable<PackageInfo> DeletedPackageInfos
		{
			get { return _DeletedPackageInfos; }
			// Copied the same way as AddedDependentPackageIds.
			set { _DeletedPackageInfos = new List<PackageInfo>(value); }
		}
	}
}
