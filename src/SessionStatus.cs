namespace dalbenor
{
	/// <summary>
	/// Status of the application session with respect to shutdown
	/// </summary>
	public enum SessionStatus
	{
		/// <summary>
		/// Value order gives the underlying integers 0 to 5, so reordering changes any stored or
		/// compared numeric values.
		/// </summary>
		Active,
		ShutdownNotStarted,
		WaitingForShutdown,
		ReadyForShutdown,
		ShutdownInProgress,
		Blocked,
	}
}
