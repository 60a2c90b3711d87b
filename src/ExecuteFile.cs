/// <summary>
/// Delegate type taking a path and a file name and returning a bool.
/// </summary>
public delegate bool ExecuteFile(string path, string filename);
