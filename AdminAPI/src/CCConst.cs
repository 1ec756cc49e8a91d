/*
 * Shared sentinel values: decimals marking default and disabled settings, placeholder texts, and a
 * marker for an invalid virtual address.
 */
using System;

namespace AdminAPI
{
	public static class CCConst
	{
		public const string DefaultDateTime = "1.1.1601 0:00:00";
		public const string DefaultNumberText = "---";
		public const Decimal Default = (-1);
		public const Decimal Disabled = (-2);

		public const Decimal VirtAddrInvalid = 0xFFFFFFFF;
	}
}
