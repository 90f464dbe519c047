/*
 * Contract for a generic path of nodes kept as two lists, path and path_curve.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelsaZa
{
	public interface IPath<T>
	{
		List<T> path { get; set; }
		List<T> path_curve { get; set; }

		void Add(T m_node);
		T this [int pos] { get; set; }

		void Clear();
		void Init();
	}
}
