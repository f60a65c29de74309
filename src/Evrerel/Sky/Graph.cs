using System.Collections.Generic;

namespace Evrerel.Sky {
	/// <summary>
	/// An undirected graph: vertices and the arcs between them.
	/// </summary>
	public class Graph<T> {
		public List<T> vertices = new List<T>();
		public List<KeyValuePair<T, T>> arcs = new List<KeyValuePair<T, T>>();
	}
}
