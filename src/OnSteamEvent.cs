/// <summary>
/// Callback signature that passes one bool value to its subscribers.
/// </summary>
public delegate void OnSteamEvent(bool value);
