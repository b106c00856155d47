// Stand-in for the UnityScript runtime that the engine ships: the dynamic Array of UnityScript.
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang
{
	public class Array : IEnumerable
	{
		readonly List<object> items = new List<object>();

		public Array(params object[] items) { this.items.AddRange(items); }

		public int length { get { return items.Count; } }

		public void Push(object value) { items.Add(value); }

		public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
	}
}
