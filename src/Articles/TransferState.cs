/*
 * Holds a phase and the limit, lock and close flags derived from it. The setters are private, so
 * ApplyState is the only way to change them. Before any call the limit is 2 and both flags are
 * false.
 */
namespace Articles
{
	public class TransferState
	{
		private PhaseKind currentState;

		private bool isLocked;

		private bool isClosed;

		public PhaseKind GetCurrentState()
		{
			return this.currentState;
		}

		private void SetCurrentState(PhaseKind c)
		{
			this.currentState = c;
		}

		public int GetLimit()
		{
			return this.limit;
		}

		/// <summary>
		/// Returns the same value as GetLimit.
		/// </summary>
		public int AccountLimit()
		{
			return this.GetLimit();
		}

		private void SetLimit(int c)
		{
			this.limit = c;
		}

		public bool GetIsLocked()
		{
			return this.isLocked;
		}

		private void SetIsLocked(bool c)
		{
			this.isLocked = c;
		}

		public bool GetIsClosed()
		{
			return this.isClosed;
		}

		private void SetIsClosed(bool c)
		{
			this.isClosed = c;
		}

		public void ApplyState(PhaseKind c)
		{
			this.SetCurrentState(c);
			// Restricted gives limit 2, unlocked and open; every other phase gives limit 100000,
			// locked and closed.
			switch (c)
			{
			case PhaseKind.Restricted:
				this.SetLimit(2);
				this.SetIsLocked(false);
				this.SetIsClosed(false);
				break;
			default:
				this.SetLimit(100000);
				this.SetIsLocked(true);
				this.SetIsClosed(true);
				break;
			}
		}

		private int limit = 2;
	}
}
