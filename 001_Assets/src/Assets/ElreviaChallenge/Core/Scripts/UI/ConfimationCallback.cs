/// <summary>
/// Receives the outcome of a confirmation as a single flag.
/// </summary>
public delegate void ConfimationCallback(bool confirmed);
