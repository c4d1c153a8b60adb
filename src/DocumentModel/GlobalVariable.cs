/*
 * Keeps an ordered list of named variables for a package and acts as the string-functions parser's
 * scope, so that names in expressions resolve to GlobalVariable instances. New variables come from
 * AddGlobalVariable, which returns the existing entry when the exact name is already present.
 * Variables can also be removed or moved, and the list order is what gets saved. On save the set
 * writes an ordered list of references under "global-variables", and each variable saves its own
 * name and id under separate keys. On load the set rebuilds its list from those references.
 */
using System;
using Quaratia.DocumentModel.Saving;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel
{
	public class GlobalVariableSet : PackageObject, Quaratia.StringFunctionsParser.IScope
	{
        public GlobalVariableSet(PersistableDocument parentDocument) : base(parentDocument) { }
        public GlobalVariableSet(Guid id, Guid packageId) : base(id, packageId) { }

        /// <summary>
        /// Backing list whose order drives saving, GlobalVariableNames and MoveGlobalVariable; only
        /// AddGlobalVariable checks names before adding.
        /// </summary>
        private readonly System.Collections.Generic.List<GlobalVariable> _GlobalVariables = new System.Collections.Generic.List<GlobalVariable>();
        
        [ComVisible(true)]
        public System.Collections.Generic.IEnumerable<GlobalVariable> GlobalVariables
        {
            [ComVisible(true)]
            get { return _GlobalVariables; }
        }
        
        [ComVisible(true)]
        public System.Collections.Generic.IEnumerable<string> GlobalVariableNames
        {
            [ComVisible(true)]
            get
            {
                // Builds a new array on every read, so the result does not change when the set is
                // modified afterwards.
                string[] names = new string[_GlobalVariables.Count];
                for (int i = 0; i < names.Length; i++)
                    names[i] = _GlobalVariables[i].Name;
                return names;
            }
        }

        [ComVisible(true)]
        // From IScope
        public Quaratia.StringFunctionsParser.IVariable GetVarByName(string name)
        {
            // Parser lookups are case-sensitive because they go through the exact-match search.
            return GetGlobalVariableByName(name);
        }

        [ComVisible(true)]
        public GlobalVariable GetGlobalVariableByName(string name)
        {
            // Linear scan where the first exact match wins; null means no variable has that name.
            foreach (GlobalVariable gv in _GlobalVariables)
                if (gv.Name.Equals(name))
                    return gv;
            return null;
        }

        [ComVisible(true)]
        public GlobalVariable GetGlobalVariableByNameCaseInsensitive(string name)
        {
            // Both sides are lowercased with ToLower before comparing, so a null name throws; the
            // first match in list order is returned.
            foreach (GlobalVariable gv in _GlobalVariables)
                if (gv.Name.ToLower().Equals(name.ToLower()))
                    return gv;
            return null;
        }
        
        [ComVisible(true)]
        public GlobalVariable GetGlobalVariableById(Guid id)
        {
            // Matches on VariableId, which is saved as data, not on the object's persistence
            // identifier.
            foreach (GlobalVariable gv in _GlobalVariables)
                if (gv.VariableId.Equals(id))
                    return gv;
            return null;
        }

        [ComVisible(true)]
        public GlobalVariable AddGlobalVariable(string name)
        {
            // The duplicate check is case-sensitive, so "Total" and "total" become two variables,
            // while adding "Total" twice returns the same instance.
            GlobalVariable ret = GetGlobalVariableByName(name);
            if (ret == null)
            {
                // This constructor gives the new variable a fresh VariableId.
                ret = new GlobalVariable(this, name);
                _GlobalVariables.Add(ret);
            }
            return ret;
        }
        
        [ComVisible(true)]
        public void RemoveGlobalVariable(GlobalVariable gv)
        {
            // Does nothing if the variable is not in the list.
            _GlobalVariables.Remove(gv);
        }

        [ComVisible(true)]
        public void MoveGlobalVariable(GlobalVariable gv, int delta)
        {
            // A move is applied only when the target index stays inside the list; out-of-range
            // moves are ignored, not clamped, and a delta of 0 does nothing.
            int index = _GlobalVariables.IndexOf(gv);
            if (delta < 0 && index + delta >= 0)
            {
                // Example: with [a,b,c], moving c by -2 gives index 2, removal leaves [a,b], and
                // inserting at 0 gives [c,a,b].
                _GlobalVariables.Remove(gv);
                _GlobalVariables.Insert(index + delta, gv);
            }
            else if (delta > 0 && index + delta < _GlobalVariables.Count)
            {
                // Removal shortens the list first, so index+delta becomes the final position: with
                // [a,b,c], moving a by +2 gives [b,c] and then [b,c,a].
                _GlobalVariables.Remove(gv);
                _GlobalVariables.Insert(index + delta, gv);
            }
        }

        [ComVisible(true)]
        public override string TypeName
        {
            [ComVisible(true)]
            get
            {
                return "Quaratia:GlobalVariableSet";
            }
        }

        [ComVisible(true)]
        public override void CommitObjectData()
        {
            base.CommitObjectData();
            OrderedList variables = new OrderedList();
            // The list is stored in the context first and filled afterwards, so it receives the
            // references added below.
            AssociatedContext.SaveEntry("global-variables", variables);

            foreach (GlobalVariable gv in _GlobalVariables)
                variables.SaveEntry(new InternalObjectReference(gv));
        }

        [ComVisible(true)]
        public override void LoadObjectData()
        {
            base.LoadObjectData();
            // The cast assumes the "global-variables" entry exists; it fills the list in saved
            // order.
            OrderedList variables = (OrderedList)AssociatedContext.GetEntry("global-variables");
            foreach (ObjectReference objRef in variables)
                _GlobalVariables.Add((GlobalVariable)objRef.ReferredObject);
        }
	}

	public class GlobalVariable : PersistableObject, Quaratia.StringFunctionsParser.IVariable
	{
        /// <summary>
        /// The Guid-id constructor leaves Name and VariableId unset until LoadObjectData reads
        /// them.
        /// </summary>
        public GlobalVariable(PackageObject owner, string name) : base(owner) { VariableId = Guid.NewGuid(); Name = name; }
        public GlobalVariable(PackageObject owner, Guid id) : base(owner, id) {}

        private string _Name;

        [ComVisible(true)]
        public string Name
        {
            [ComVisible(true)]
            get { return _Name; }
            [ComVisible(true)]
            set { _Name = value; }
        }

        private Guid _VariableId;
        [ComVisible(true)]
        public Guid VariableId
        {
            [ComVisible(true)]
            get { return _VariableId; }
            [ComVisible(true)]
            set { _VariableId = value; }
        }

        [ComVisible(true)]
        public override string TypeName
        {
            [ComVisible(true)]
            get { return "Quaratia:GlobalVariable"; }
        }

        [ComVisible(true)]
        public string GetQuaratiaScript()
        {
            // Embeds the name with a "$" prefix inside single quotes; for Name "Count" this gives
            // GetGlobalVariableValue('$Count').
            return "GetGlobalVariableValue('$" + Name + "')";
        }

        [ComVisible(true)]
        public override void CommitObjectData()
        {
            // These keys must match the ones read in LoadObjectData.
            AssociatedContext.SaveEntry("name", new Scalar(Name));
            AssociatedContext.SaveEntry("variable-id", new Scalar(VariableId));
        }

        [ComVisible(true)]
        public override void LoadObjectData()
        {
            // Both casts assume the entries exist and hold a string and a Guid.
            Name = (string)((Scalar)AssociatedContext.GetEntry("name")).Value;
            VariableId = (Guid)((Scalar)AssociatedContext.GetEntry("variable-id")).Value;
        }
    }
}
