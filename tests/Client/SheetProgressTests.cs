using System.Data;
using System.Windows.Forms;
using BlazorSystem.Shared.Communication;
using BlazorSystem.Shared.DTO;
using BlazorSystem.Shared.DTO.Translate;
using ChatAI_Translater;
using Xunit;

[Collection("forms")]
public class SheetProgressTests
{
    /// <summary>
    /// Groups of two cells, one group a round. The first group holds only empty cells, and the
    /// last counted cell (Chinese, with f2c) is skipped, so "plum" waits in a partial group. As
    /// "apple,pear" goes out, the user marks the cell shown ("pear") as needing no work.
    /// </summary>
    [Fact]
    public void SheetRunSendsTheLastPartialGroupAndNoEmptyGroup()
    {
        var table = new DataTable("货品");
        table.Columns.Add("名称");
        foreach (var name in new[] { "", "", "apple", "pear", "plum", "苹果" }) table.Rows.Add(name);
        var sent = new List<string>();
        DataTable written = null;
        ExcelTranslateProgress form = null;
        Ui.Run(() =>
        {
            form = new ExcelTranslateProgress
            {
                FromTable = table,
                translateColumns = new() { ["名称"] = new() { Name = "名称", Limit = 100, ToColumn = "名称" } },
                TranslateType = TranslateType.f2c,
                TargetLanguage = "英语",
                LocalSave = true,
                WriteExcelEvent = (t, path) => { written = t.Copy(); return true; },
                translateEvent = async (missions, type, moreInfo, language) =>
                {
                    form.Invoke((Action)(() => ((CheckBox)form.Controls.Find("chk_Skip", true)[0]).Checked = true));
                    await Task.Yield();
                    // The server sizes each request like this; an empty one throws.
                    _ = new DBTranslateRequest { Sources = missions }.ColumnMaxToken;
                    lock (sent) sent.Add(string.Join(",", missions.Select(m => m.待翻译文本)));
                    return new AskResult<ResponseMission[]> { Success = true, Data = missions.Select(m => new ResponseMission { 任务ID = m.任务ID, 翻译结果 = language + ":" + m.待翻译文本 }).ToArray() };
                },
            };
            form.GroupCountInOneSession = 2;
            form.SessionsCount = 1;
            form.ShowDialog();
        });

        Assert.Equal(new[] { "apple,pear", "plum" }, sent);
        Assert.Equal(new[] { "英语:apple", "英语:pear", "英语:plum" }, written.Rows.Cast<DataRow>().Select(r => r["名称_translated"].ToString()).Where(v => v != ""));
        Assert.Equal("英语:plum", form.ReadTranslated(table.Rows[4])["名称_translated"]);
        Assert.Null(form.ReadTranslated(table.Rows[5]));
        Assert.Equal(",名称", form.ReadTranslated(table.Rows[3])["skips"]);
        form.Dispose();
    }
}
