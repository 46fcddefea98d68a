namespace SmoothCopy {
	/// <summary>
	/// Carries a progress message from the copier to whoever shows it.
	/// </summary>
	public delegate void Relay(string message);
}
