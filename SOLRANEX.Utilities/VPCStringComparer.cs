/*
 * Orders strings by ordinal code-unit value, putting null before any non-null string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace SOLRANEX.Utilities
{
	public class VPCStringComparer : System.Collections.Generic.IComparer<string>
	{
		public int Compare(string a, string b)
		{
			if (a == b)
			{
				return 0;
			}
			if (a == null)
			{
				return -1;
			}
			if (b == null)
			{
				return 1;
			}
			string sa = a as string;
			string sb = b as string;
			CompareInfo myComp = CompareInfo.GetCompareInfo("en-US");
			if (sa != null && sb != null)
			{
				// Ordinal ignores culture, so "a" (97) sorts after "B" (66).
				return myComp.Compare(sa, sb, CompareOptions.Ordinal);
			}

			throw new System.ArgumentException("a and b should be strings.");
		}
	}
}
