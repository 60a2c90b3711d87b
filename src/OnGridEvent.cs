/// <summary>
/// Parameterless void callback signature that subscribers can combine as a multicast delegate.
/// </summary>
public delegate void OnGridEvent();
