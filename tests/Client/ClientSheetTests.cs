/*
 * Checks the sheet and database sides of MainForm without signing in. ReadSheet and WriteSheet
 * round-trip an xlsx built with NPOI through an xls, and the choices in the column grid become the
 * columns a progress dialog is given. Dump flattens a table into one string, so each comparison is
 * a single assert.
 */
using System.Data;
using System.Windows.Forms;
using ChatAI_Translater;
using NPOI.XSSF.UserModel;
using Xunit;

[Collection("forms")]
public class ClientSheetTests
{
    /// <summary>
    /// The format is headers, "#", then rows joined by "|" with their cells joined by ",". For
    /// example: "编号|名称|说明#1,苹果,red fruit|2,,it's".
    /// </summary>
    static string Dump(DataTable table) => string.Join("|", table.Columns.Cast<DataColumn>().Select(c => c.ColumnName))
        + "#" + string.Join("|", table.Rows.Cast<DataRow>().Select(r => string.Join(",", r.ItemArray)));

    [Fact]
    public void SheetsAreReadAndWrittenThroughNpoi()
    {
        var dir = Temp.Dir();
        try
        {
            var book = new XSSFWorkbook();
            var sheet = book.CreateSheet("货品");
            var cells = new[] { new object[] { "编号", "名称", "说明" }, new object[] { 1, "苹果", "red fruit" }, new object[] { 2, "", "it's" } };
            for (int r = 0; r < cells.Length; r++)
            {
                var row = sheet.CreateRow(r);
                for (int c = 0; c < 3; c++)
                {
                    // Ints become numeric cells, and empty strings create no cell at all, so the
                    // reader must fill the gap with an empty value.
                    if (cells[r][c] is int n) row.CreateCell(c).SetCellValue(n);
                    else if ((string)cells[r][c] != "") row.CreateCell(c).SetCellValue((string)cells[r][c]);
                }
            }
            var xlsx = Path.Combine(dir, "in.xlsx");
            using (var stream = File.Create(xlsx)) book.Write(stream);

            var table = MainForm.ReadSheet(xlsx);
            Assert.Equal("货品", table.TableName);
            // The numeric 1 reads back as "1", and the missing cell reads back as empty.
            Assert.Equal("编号|名称|说明#1,苹果,red fruit|2,,it's", Dump(table));

            var xls = Path.Combine(dir, "out.xls");
            // The xls keeps the sheet name and every value.
            Assert.True(MainForm.WriteSheet(table, xls));
            var back = MainForm.ReadSheet(xls);
            Assert.Equal("货品", back.TableName);
            Assert.Equal(Dump(table), Dump(back));

            Ui.Run(() =>
            {
                // Nothing in this block signs in.
                using (var form = new DrivenMainForm("http://127.0.0.1:5100", new FileGptData(Path.Combine(dir, "g.xml"))))
                {
                    form.OpenSheet(xlsx);
                    // The Key column is hidden for a sheet but shown for a database table (496).
                    Assert.False(form.col_Key.Visible);
                    form.dgv_Columns.Rows[1].Cells[form.col_Translate.Index].Value = true;
                    form.dgv_Columns.Rows[2].Cells[form.col_Translate.Index].Value = true;
                    form.dgv_Columns.Rows[2].Cells[form.col_ToColumn.Index].Value = "Note";
                    var chosen = form.ChosenColumns();
                    // Each sheet column gets a limit of 32767, and a column with no target name
                    // keeps its own name.
                    Assert.Equal(new[] { "名称:32767:名称", "说明:32767:Note" }, chosen.Values.Select(t => $"{t.Name}:{t.Limit}:{t.ToColumn}"));
                    using (var progress = form.NewSheetProgress())
                    {
                        Assert.Equal(chosen.Count, progress.translateColumns.Count);
                        // txt_Language is not set here, and the progress dialog gets 英语.
                        Assert.Equal("英语", progress.TargetLanguage);
                    }
                }
            });
        }
        finally { Directory.Delete(dir, true); }
    }

    [Fact]
    public void DatabaseTableIsChosenWithItsSchemaLimits()
    {
        var db = TestDb.NewPrefix();
        var root = TestDb.Connect();
        root.ExecuteNonQuery($"CREATE DATABASE {db}");
        var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
        try
        {
            var conn = TestDb.Connect(db);
            conn.ExecuteNonQuery("CREATE TABLE goods (id INT PRIMARY KEY, name VARCHAR(40), note TEXT)");
            conn.ExecuteNonQuery("INSERT INTO goods VALUES (1, 'apple', 'red'), (2, '苹果', NULL)");
            Ui.Run(() =>
            {
                using (var form = new DrivenMainForm("http://127.0.0.1:5100", new FileGptData(file)))
                {
                    form.UseDatabase("MySQL", "127.0.0.1", TestDb.Port, "root", "");
                    Assert.Contains(db, form.cbx_Database.Items.Cast<string>());
                    form.SelectDatabase(db);
                    Assert.Equal(new[] { "goods" }, form.cbx_Table.Items.Cast<string>());
                    form.SelectTable("goods");
                    // The table name joins host, database and table with colons.
                    Assert.Equal($"127.0.0.1:{db}:goods", form.SourceTable.TableName);
                    Assert.Equal(2, form.SourceTable.Rows.Count);
                    Assert.True(form.col_Key.Visible);
                    // Limits follow the schema: 0 for the INT id, 40 for VARCHAR(40), and 65535
                    // for TEXT.
                    Assert.Equal(new object[] { 0, 40, 65535 }, form.dgv_Columns.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[form.col_Limit.Index].Value));

                    form.dgv_Columns.Rows[0].Cells[form.col_Key.Index].Value = true;
                    form.dgv_Columns.Rows[1].Cells[form.col_Translate.Index].Value = true;
                    using (var progress = form.NewDatabaseProgress())
                    {
                        // The checked key column becomes the WHERE column.
                        Assert.Equal(new[] { "id" }, progress.whereColumns);
                        Assert.Equal("name:40:name", progress.translateColumns.Values.Select(t => $"{t.Name}:{t.Limit}:{t.ToColumn}").Single());
                        Assert.Equal("MySQL", progress.dbType);
                        // The progress dialog gets the same table instance as the form.
                        Assert.Same(form.SourceTable, progress.TableToTranslate);
                    }
                }
            });
        }
        finally
        {
            // The database is dropped even when an assert fails.
            root.ExecuteNonQuery($"DROP DATABASE {db}");
            File.Delete(file);
        }
    }
}
