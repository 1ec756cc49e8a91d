/*
 * Internal display contract; ToolTip is read-only, while the other three properties are settable.
 */
using System;

namespace ZaldeDex.Zones
{
	interface IDisplayableItem
	{
		String Title
		{
			get;
			set;
		}

		String IconPath
		{
			get;
			set;
		}

		String ToolTip
		{
			get;
		}

		bool IsEditing
		{
			get;
			set;
		}
	}
}
