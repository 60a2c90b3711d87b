/// <summary>
/// Saves and loads WorkData at a file path. A load that throws for any reason returns null instead.
/// </summary>
public static class DataManager
{
    public static void SaveWork(WorkData data, string filepath)
    {
        WorkData.Save(data, filepath);
    }

    public static WorkData LoadWork(string filepath)
    {
        try
        {
            return WorkData.Load(filepath);
        }
        catch (System.Exception)
        {
            return null;
        }
    }
}
