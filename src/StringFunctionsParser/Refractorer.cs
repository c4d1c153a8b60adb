using System.Collections.Generic;

namespace Quaratia.StringFunctionsParser {
	internal class Refractorer {
		readonly Dictionary<string, string> _ItemsToRefactor;
		readonly List<STO> _InstancesToRefactor;

		public Refractorer() {
			_ItemsToRefactor = new Dictionary<string, string>();
			_InstancesToRefactor = new List<STO>();
		}

		public void AddItemToRefactor(string name, string newName) {
			// Add throws ArgumentException on a duplicate name.
			_ItemsToRefactor.Add(name, newName);
		}

		public void AddInstanceToRefactor(STO var) {
			// Names must be registered before parsing; instances of any other name are dropped.
			if (_ItemsToRefactor.ContainsKey(var.Name)) {
				_InstancesToRefactor.Add(var);
			}
		}

		public void ClearInstances() {
			_InstancesToRefactor.Clear();
		}
	}
}
