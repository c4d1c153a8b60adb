using System.Collections.Generic;
using System.Linq;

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

		/// <summary>
		/// Writes the new name over each recorded instance, the last one first, so the Location of
		/// every earlier instance still holds.
		/// </summary>
		public string Refractor(string expr) {
			foreach (var instance in _InstancesToRefactor.OrderByDescending(sto => sto.Location)) {
				expr = expr.Remove(instance.Location, instance.Name.Length).Insert(instance.Location, _ItemsToRefactor[instance.Name]);
			}
			return expr;
		}
	}
}
