using LANVONEX;

/// <summary>
/// The throwaway MariaDB that tests/run.sh starts on 127.0.0.1 (port in TEST_DB_PORT).
/// </summary>
static class TestDb
{
    public static string Port => Environment.GetEnvironmentVariable("TEST_DB_PORT") ?? "3306";

    public static MySql连接 Connect(string database = "") => new MySql连接("127.0.0.1", Port, "root", "", database);

    /// <summary>A database prefix no other test uses.</summary>
    public static string NewPrefix() => "t" + Guid.NewGuid().ToString("N").Substring(0, 10);
}
