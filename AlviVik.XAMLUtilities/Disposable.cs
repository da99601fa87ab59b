using System;

namespace AlviVik.XAMLUtilities
{
	/// <summary>
	/// Runs the given action on the first Dispose.
	/// </summary>
	public sealed class Disposable : IDisposable
	{
		private Action onDispose;

		public Disposable(Action onDispose)
		{
			this.onDispose = onDispose;
		}

		public void Dispose()
		{
			Action action = onDispose;
			onDispose = null;
			if (action != null)
				action();
		}
	}
}
