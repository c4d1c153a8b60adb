/*
 * Represents a tree of dependencies, where each node has an id, a type, an IsPartial flag and a
 * list of child nodes. IsStronglyDependentOn searches the children for a StrongPackage node with a
 * given id and descends only through ExternalObject children. IsSameAs compares two trees by
 * structure, ignoring the order of children. It first checks type, id and child count. It then
 * groups the children by type and sorts the groups, and IsSameObjectDependencies sorts each group
 * by id and compares it pairwise, recursing through IsDifferentFrom.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Quaratia.Linq;
using System.Linq;
using System.Runtime.InteropServices;
using Quaratia.Platform.Controls;
using System.Text.RegularExpressions;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Collections;

namespace Quaratia.DocumentModel
{
    public class ObjectDependency
    {
        public ObjectDependency(Guid id, ObjectDependencyType type)
        {
            _DependencyId = id;
            _DependencyType = type;
        }
        private ObjectDependencyType _DependencyType;
        [ComVisible(true)]
        public ObjectDependencyType DependencyType
        {
            [ComVisible(true)]
            get { return _DependencyType; }
            [ComVisible(true)]
            set { _DependencyType = value; }
        }
        private Guid _DependencyId;
        [ComVisible(true)]
        public Guid DependencyId
        {
            [ComVisible(true)]
            get { return _DependencyId; }
            [ComVisible(true)]
            set { _DependencyId = value; }
        }
        /// <summary>
        /// Starts empty, so a new node has no children and both searches and comparisons on it end
        /// at once. The setter copies the given sequence into a new list, so later changes to the
        /// caller's collection are not seen here, and passing null makes the List constructor
        /// throw.
        /// </summary>
        private List<ObjectDependency> _SubDependencies = new List<ObjectDependency>(0);
        [ComVisible(true)]
        public IEnumerable<ObjectDependency> SubDependencies
        {
            [ComVisible(true)]
            get { return _SubDependencies; }
            [ComVisible(true)]
            set { _SubDependencies = new List<ObjectDependency>(value); }
        }
        [ComVisible(true)]
        public void AddDependency(ObjectDependency dep)
        {
            _SubDependencies.Add(dep);
        }
        [ComVisible(true)]
        public bool IsStronglyDependentOn(Guid pkgId)
        {
            // Returns on the first match. For example, if A has an ExternalObject child B, and B
            // has a StrongPackage child with id P, then A.IsStronglyDependentOn(P) is true. A
            // StrongPackage child with a different id is not searched further.
            foreach (var dep in _SubDependencies)
            {
                if (dep.DependencyType == ObjectDependencyType.StrongPackage && dep.DependencyId == pkgId)
                    return true;
                if (dep.DependencyType == ObjectDependencyType.ExternalObject && dep.IsStronglyDependentOn(pkgId))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// IsSameAs does not read this flag, so two nodes that differ only in IsPartial count as
        /// the same.
        /// </summary>
        private bool _IsPartial;
        [ComVisible(true)]
        public bool IsPartial
        {
            [ComVisible(true)]
            get { return _IsPartial; }
            [ComVisible(true)]
            set { _IsPartial = value; }
        }

        [ComVisible(true)]
        public bool IsDifferentFrom(ObjectDependency other)
        {
            return !IsSameAs(other);
        }

        [ComVisible(true)]
        public bool IsSameAs(ObjectDependency other)
        {
            if (other == null) { return false; }
            if (this.DependencyType != other.DependencyType) { return false; }
            if (this.DependencyId != other.DependencyId) { return false; }
            // Quick rejection: trees whose child counts differ cannot match, which saves the
            // grouping and sorting below.
            if (this.SubDependencies.Count() != other.SubDependencies.Count()) { return false; }

            // Sorting the groups by type gives both sides the same order, so group i on one side
            // is set against group i on the other.
            var thisDeps = this.SubDependencies.GroupBy(dep => dep.DependencyType).OrderBy(depTypeGroup => depTypeGroup.Key).ToList();
            var otherDeps = other.SubDependencies.GroupBy(dep => dep.DependencyType).OrderBy(depTypeGroup => depTypeGroup.Key).ToList();

            if (thisDeps.Count != otherDeps.Count) { return false; }

            for (int i = 0; i < thisDeps.Count; i++)
            {
                if (!IsSameObjectDependencies(thisDeps[i], otherDeps[i]))
                    return false;
            }

            return true;
        }

        [ComVisible(true)]
        public static bool IsSameObjectDependencies(IEnumerable<ObjectDependency> ienumOne, IEnumerable<ObjectDependency> ienumTwo)
        {
            // Sorting by id lets children listed in different orders still line up; each pair is
            // then compared in full, including its own subtree.
            var one = ienumOne.OrderBy(dep => dep.DependencyId).ToList();
            var two = ienumTwo.OrderBy(dep => dep.DependencyId).ToList();

            if (one.Count != two.Count) { return false; }

            for (int j = 0; j < one.Count; j++)
            {
                if (one[j].IsDifferentFrom(two[j]))
                    return false;
            }

            return true;
        }
    }
}
