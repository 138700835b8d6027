static class Temp
{
    /// <summary>A fresh folder under the system temp folder.</summary>
    public static string Dir()
    {
        var dir = Path.Combine(Path.GetTempPath(), "lanvonex-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }
}
