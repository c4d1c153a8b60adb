/*
 * Reflection and filtering helpers for stencil processing: reading a named public property from
 * any object, and picking out of a list the persistable objects with a given type name.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using Quaratia.Platform.Drawing;
using System.Reflection;
using Quaratia.Platform;
using Quaratia.DocumentModel.Drawing;

namespace Quaratia.DocumentModel.StencilProcessor {
	internal class StencilFunctions {
		private StencilFunctions() { }

		#region Functions
		[ComVisibleAttribute(true)]
		public static Object GetPropertyValue(Object obj, String propertyName) {
			Type type = obj.GetType();
			PropertyInfo pInfo = type.GetProperty(propertyName);
			Object val = pInfo.GetValue(obj, new object[] { });
			return val;
		}

		[ComVisibleAttribute(true)]
        public static IList GetObjectsOfType(IList list, String typeName) {
 			ArrayList rtList = new ArrayList();
			// Every element is cast to PersistableObject, so other element types throw; matching
			// uses exact, case-sensitive string equality.
			foreach (PersistableObject obj in list) {
				if (obj.TypeName.Equals(typeName)) {
					rtList.Add(obj);
				}
			}
			return rtList;
        }
        #endregion Functions
	}
}
