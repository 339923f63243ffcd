/*
 * Copies a list into a new List holding each element's Clone result, in the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace evdeza.company.outlook.addin.Utils
{
	public static class EvdezaEmailExtensions
	{
		public static IList<T> Clone<T>(this IList<T> listToClone) where T : ICloneable
		{
			return listToClone.Select(item => (T)item.Clone()).ToList();
		}
	}
}
