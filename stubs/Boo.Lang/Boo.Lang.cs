// Stand-in for the Boo runtime library (Boo.Lang): a small replacement holding only
// the members that the scripts converted from UnityScript call.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Boo.Lang {
	public class Hash : Hashtable {
	}

	/// <summary>
	/// Only enumeration, Count, a read-only indexer, Add, Contains and GetRange are here; Boo's
	/// List is a full mutable IList with many more members.
	/// </summary>
	public class List : IEnumerable {
		protected ArrayList items = new ArrayList();

		public List() {}

		public List(IEnumerable values, bool take_ownership) {
			foreach (object value in values) {
				items.Add(value);
			}
		}

		public int Count {
			get { return items.Count; }
		}

		// A negative index counts from the end, as in Boo.
		public object this[int index] {
			get { return items[index < 0 ? items.Count + index : index]; }
		}

		public void Add(object item) {
			items.Add(item);
		}

		public bool Contains(object item) {
			foreach (object value in items) {
				if (Equals(value, item)) {
					return true;
				}
			}
			return false;
		}

		public List GetRange(int begin) {
			return new List(items.GetRange(begin, items.Count - begin), true);
		}

		public IEnumerator GetEnumerator() {
			return items.GetEnumerator();
		}
	}

	public static class Builtins {
		public static IEnumerable<int> range(int max) {
			for (int i = 0; i < max; i++) {
				yield return i;
			}
		}
	}
}

namespace Boo.Lang.Runtime {
	public static class RuntimeServices {
		public static IEnumerable GetEnumerable(object enumerable) {
			return (IEnumerable)enumerable;
		}

		public static object MoveNext(IEnumerator enumerator) {
			enumerator.MoveNext();
			return enumerator.Current;
		}

		public static int UnboxInt32(object value) {
			return Convert.ToInt32(value);
		}

		// The scripts coerce only to string.
		public static object Coerce(object value, Type to_type) {
			return Convert.ToString(value);
		}

		public static bool ToBool(object value) {
			if (value == null) return false;
			if (value is string) return ((string)value).Length > 0;
			if (value is bool) return (bool)value;
			if (value is IConvertible) return Convert.ToDouble(value) != 0;
			return true;
		}
	}
}
