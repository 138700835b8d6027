/*
 * Runs the table stores and the MySQL connection against a test database server. A store subclass
 * declares its columns; rows are added, changed and removed in memory, saved, and then compared
 * with a fresh store that loads the same prefix. TestDb.NewPrefix gives each test its own prefix,
 * so its data stays apart from other tests. The last tests check raw queries and parameters, and
 * what each connection does when nothing listens on the port.
 */
using System.Data;
using LANVONEX;
using Xunit;

public class StoreTests
{
    class NoteStore : YData_MySql
    {
        /// <summary>
        /// Every NoteStore built with the same prefix reads the same stored data, which is how the
        /// test compares what was saved with what is reloaded.
        /// </summary>
        public NoteStore(string prefix) : base("127.0.0.1", TestDb.Port, "root", "", prefix) { }
        public override string DataName => "Notes";
        public override string Tables => "Note";
        public DataTable Note => this["Note"];
        /// <summary>
        /// The base columns come first, then each column the test reads; Dump needs Title, Body,
        /// Due, Done and Price on the Note table.
        /// </summary>
        protected override void EnsureFullTable(string tableName)
        {
            base.EnsureFullTable(tableName);
            EnsureTableColumn(tableName, "Title", typeof(string));
            EnsureTableColumn(tableName, "Body", typeof(YMediumString));
            EnsureTableColumn(tableName, "Due", typeof(DateTime));
            EnsureTableColumn(tableName, "Done", typeof(bool));
            EnsureTableColumn(tableName, "Price", typeof(decimal));
        }
    }

    class PlainStore : YData
    {
        public int Loads;
        /// <summary>
        /// Counts the loads, so the test can check that the first table lookup triggers exactly
        /// one.
        /// </summary>
        public override void LoadConfiguration(bool Reload = false, bool IsInDataSet = false) { Loads++; base.LoadConfiguration(Reload, IsInDataSet); }
    }

    /// <summary>
    /// Orders the rows by id and formats every field with a fixed pattern, so two tables compare as
    /// one string whatever their row order.
    /// </summary>
    static string Dump(DataTable table) => string.Join("|", table.Rows.Cast<DataRow>()
        .OrderBy(r => r["Note_YDataID"])
        .Select(r => $"{r["Note_YDataID"]};{r["Title"]};{r["Body"]};{r["Due"]:yyyy-MM-dd HH:mm:ss};{r["Done"]};{r["Price"]:0.00}"));

    [Fact]
    public void RowsAddedChangedAndDeletedComeBackFromTheDatabase()
    {
        var plain = new PlainStore();
        // The first table lookup loads the configuration once, as the count checked on the next
        // line shows.
        Assert.NotNull(plain["DataTable"]);
        Assert.Equal(1, plain.Loads);
        var prefix = TestDb.NewPrefix();
        var store = new NoteStore(prefix);
        Assert.True(store.ConnectionReady);
        var note = store.Note;
        foreach (var title in new[] { "first", "it's second", "third" })
        {
            var row = note.NewRow();
            row["Title"] = title;
            row["Body"] = new YMediumString("body of " + title);
            row["Due"] = new DateTime(2026, 12, 14, 8, 30, 0);
            row["Done"] = false;
            row["Price"] = 1.5m;
            note.Rows.Add(row);
        }
        note.AcceptChanges();
        // The test expects that accepting the added rows gives each one a non-zero id.
        Assert.All(note.Rows.Cast<DataRow>(), r => Assert.NotEqual(0, (int)r["Note_YDataID"]));

        note.Rows[0]["Done"] = true;
        note.Rows[0]["Title"] = "first, done";
        // Rows.Remove drops the row from the table outright, without marking it Deleted, and the
        // save must still remove it from the database, because the reload expects 2 rows.
        note.Rows.Remove(note.Rows[2]);
        var culture = Thread.CurrentThread.CurrentCulture;
        // The save runs under a culture with other number and date conventions, and the values
        // must still read back equal to those in memory.
        Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("ps-AF"); // comma decimals, Hijri calendar
        store.SaveConfiguration();
        Thread.CurrentThread.CurrentCulture = culture;

        // A new store with the same prefix reads from the database, not from this store's rows.
        var reloaded = new NoteStore(prefix).Note;
        Assert.Equal(2, reloaded.Rows.Count);
        Assert.Equal(Dump(note), Dump(reloaded));
        Assert.Contains("first, done", Dump(reloaded));
        // The Body column comes back as YMediumString, not as a plain string.
        Assert.IsType<YMediumString>(reloaded.Rows[0]["Body"]);

        note.Rows[1]["Title"] = "second, edited";
        // Delete followed by RejectChanges undoes the delete on each of the two rows; the save
        // must then store whatever the rows hold afterwards, including the new title set on row 0.
        note.Rows[1].Delete();
        note.Rows[1].RejectChanges();
        note.Rows[0].Delete();
        note.Rows[0].RejectChanges();
        note.Rows[0]["Title"] = "first, again";
        store.SaveConfiguration();
        Assert.Equal(Dump(note), Dump(new NoteStore(prefix).Note));
        // Reloading in place must give the same rows as the in-memory table after the save.
        store.LoadConfiguration(true);
        Assert.Equal(Dump(note), Dump(store.Note));
    }

    [Fact]
    public void MySqlConnectionFillsScalarsExecutesAndTakesParameters()
    {
        var db = TestDb.NewPrefix();
        var server = TestDb.Connect();
        // CREATE DATABASE is expected to report 1 affected row.
        Assert.Equal(1, server.ExecuteNonQuery($"CREATE DATABASE {db}"));
        server.SetDB(db);
        server.ExecuteNonQuery("CREATE TABLE item (id int PRIMARY KEY, name varchar(20))");
        Assert.Equal(2, server.ExecuteNonQuery("INSERT INTO item VALUES (1,'a'),(2,'b')"));
        Assert.Equal(2L, Convert.ToInt64(server.Scalar("SELECT COUNT(*) FROM item")));

        var cmd = server.GetCommand();
        cmd.CommandText = "SELECT name FROM item WHERE id = @id";
        var para = server.GetParameter();
        para.ParameterName = "@id";
        // The value is given as the text "2" for the int id column, and it still finds the row.
        para.Value = "2";
        cmd.Parameters.Add(para);
        Assert.Equal("b", cmd.ExecuteScalar());
        server.DisposeCommand(cmd);

        var table = server.Fill("SELECT * FROM item ORDER BY id");
        Assert.Equal(new[] { "a", "b" }, table.AsEnumerable().Select(r => r.Field<string>("name")));
    }

    [Fact]
    public void ClosedPortGivesEmptyResultsNotExceptions()
    {
        var closed = new MySql连接("127.0.0.1", ServerFixture.FreePort().ToString(), "root", "", "", 2);
        // Each failure comes back as a value, not an exception: null from Scalar, -1 from
        // ExecuteNonQuery and an empty table from Fill.
        Assert.Null(closed.Scalar("SELECT 1"));
        Assert.Equal(-1, closed.ExecuteNonQuery("SELECT 1"));
        Assert.Equal(0, closed.Fill("SELECT 1").Rows.Count);
    }

    [Fact]
    public void SqlServerOnClosedPortReportsTheFailureEachTime()
    {
        // The second password contains a semicolon, which separates entries in a connection
        // string.
        foreach (var password in new[] { "x", "a;b" })
        {
            var closed = new SqlServer连接("127.0.0.1", ServerFixture.FreePort().ToString(), "sa", password, "", 2);
            for (var i = 0; i < 2; i++)
            {
                // Each call runs on a task with a 30-second cap, so a call that hangs fails the
                // test instead of blocking it; both calls must yield an exception.
                var call = Task.Run(() => Record.Exception(() => closed.Scalar("SELECT 1")));
                Assert.True(call.Wait(TimeSpan.FromSeconds(30)), "the call hangs");
                Assert.NotNull(call.Result);
            }
        }
    }
}
