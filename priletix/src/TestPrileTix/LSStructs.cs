/*
 * Declares two enums that name attribute kinds and value kinds.
 */
using System;
using Microsoft.Win32.SafeHandles;

namespace TestPrileTix
{
	internal enum LSAttrType
	{
		Bool,
		Int,
		Long,
		Double,
		String,
	}

	internal enum LSValueType
	{
		/// <summary>
		/// Each value is a distinct power of two, so each takes its own bit.
		/// </summary>
		Bool = 1,
		Int = 2,
		Double = 4,
		Array = 8,
		Collection = 16,
		Function = 32,
		Interval = 64,
	}
}
