/*
 * An ArrayList that starts out holding the one view passed to its constructor.
 */
using System.Collections;
using App.Components;

namespace App.Model
{
	internal sealed class ViewList : ArrayList
	{
		internal ViewList(ViewBase m)
		{
			Add(m);
		}
	}
}
