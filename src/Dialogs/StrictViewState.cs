/*
 * A view whose State setter reports a null value through ErrorReporter.aeuh and leaves the state
 * unchanged, instead of passing null on to the base setter.
 */
using App.Components;
using App.Model;
using Exporting;

namespace Dialogs
{
	public class StrictViewState : ViewBase
	{
		public StrictViewState(ViewState m)
			: base(App2.ResourceStrings.anqd())
		{
			State = m;
		}

		public override ViewState GetState
		{
			get
			{
				return base.State;
			}
		}

		public override ViewState State
		{
			get
			{
				return base.State;
			}
			set
			{
				if (value == null)
				{
					ErrorReporter.aeuh(App2.ResourceStrings.aprh(), new NullStateException());
				}
				else
				{
					base.State = value;
				}
			}
		}
	}
}
