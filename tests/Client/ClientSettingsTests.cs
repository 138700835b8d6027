/*
 * Checks that GptData and MainForm settings survive a restart. FileGptData points the store at a
 * temporary file, and DrivenMainForm sends dialogs and messages to the test instead of the screen.
 * Each test writes through one instance, saves, and then reads through a fresh instance on the
 * same file.
 */
using System.Data;
using System.Windows.Forms;
using ChatAI_Translater;
using Xunit;

/// <summary>GptData kept in a file of the test's own instead of GptData.xml in the current folder.</summary>
class FileGptData : GptData
{
    readonly string file;
    public FileGptData(string file) { this.file = file; }
    public override string FileName => file;
}

/// <summary>A MainForm whose dialogs are answered by the test.</summary>
class DrivenMainForm : MainForm
{
    /// <summary>
    /// The default answers Cancel to every dialog, without showing it.
    /// </summary>
    public Func<Form, DialogResult> Answer = form => DialogResult.Cancel;
    public List<string> Messages = new();
    public DrivenMainForm(string server, GptData data) : base(server, data) { }
    /// <summary>
    /// Every modal dialog MainForm opens goes to Answer instead of the screen, so the test decides
    /// its result.
    /// </summary>
    protected override DialogResult RunDialog(Form form) => Answer(form);
    /// <summary>
    /// Messages are recorded in the order they are shown.
    /// </summary>
    protected override void ShowMessage(string message) => Messages.Add(message);
}

[Collection("forms")]
public class ClientSettingsTests
{
    /// <summary>
    /// A unique file name in the temp folder, so parallel runs do not share a file.
    /// </summary>
    static string TempFile(string ext) => Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ext);

    [Fact]
    public void GptDataSurvivesARestart()
    {
        var file = TempFile(".xml");
        try
        {
            var data = new FileGptData(file);
            data.LoadConfiguration();
            data.SetSettingItem("ServerAddress", "http://127.0.0.1:5999");
            // A key containing an apostrophe, set twice to check that the second value replaces
            // the first.
            data.SetSettingItem("it's", "quoted");
            data.SetSettingItem("it's", "changed");
            var key = data.KTable.NewRow();
            key["id"] = 1;
            key["username"] = "张三";
            key["savePass"] = true;
            data.KTable.Rows.Add(key);
            data.SaveConfiguration();

            var again = new FileGptData(file);
            again.LoadConfiguration();
            Assert.Equal("http://127.0.0.1:5999", again.GetSettingItem("ServerAddress"));
            Assert.Equal("changed", again.GetSettingItem("it's"));
            // A key that was never set reads as an empty string.
            Assert.Equal("", again.GetSettingItem("missing"));
            Assert.Equal("张三", again.KTable.Rows[0]["username"]);
            Assert.Equal(true, again.KTable.Rows[0]["savePass"]);
        }
        finally { File.Delete(file); }
    }

    [Fact]
    public void MainFormKeepsServerServiceChatAndDatabaseInGptData()
    {
        var file = TempFile(".xml");
        try
        {
            Ui.Run(() =>
            {
                using (var form = new DrivenMainForm(null, new FileGptData(file)))
                {
                    // With a null address and an empty file, the form falls back to DefaultServer.
                    Assert.Equal(MainForm.DefaultServer, form.ServerAddress);
                    form.SaveServer("http://127.0.0.1:5999", "测试站");
                    form.ServiceModel = "服务甲的模型乙";
                    form.txt_Background.Text = "客服对话";
                    form.txt_Chat.Text = "原文：你好\r\n译文：Hello\r\n\r\n";
                    // The answer fills in the name directly, with no timer, because only this one
                    // dialog opens.
                    form.Answer = dialog => { ((Question)dialog).textBox1.Text = "第一次"; return DialogResult.OK; };
                    Assert.True(form.SaveChat());
                    form.UseDatabase("MySQL", "127.0.0.1", TestDb.Port, "root", "");
                    // The database list comes from the server, so it includes the mysql system
                    // database.
                    Assert.Contains("mysql", form.cbx_Database.Items.Cast<string>());
                    form.Data.SaveConfiguration();
                }
                using (var form = new DrivenMainForm(null, new FileGptData(file)))
                {
                    Assert.Equal("http://127.0.0.1:5999", form.ServerAddress);
                    Assert.Equal("测试站", form.KeyRow["Station"]);
                    Assert.Equal(("服务甲", "模型乙"), (form.Service, form.Model));
                    var rows = form.Data.MTable.Rows.Cast<DataRow>().ToList();
                    Assert.Equal("原文：你好\r\n译文：Hello\r\n\r\n", rows.Single(r => r["ChatLogName"] as string == "第一次")["ChatLog"]);
                    var db = rows.Single(r => r["dbType"] as string == "MySQL");
                    Assert.Equal(("127.0.0.1", TestDb.Port, "root"), ((string)db["dbAddress"], (string)db["dbPort"], (string)db["dbUser"]));
                    // The chat row and the database row share MTable but get distinct IDs.
                    Assert.NotEqual(db["ID"], rows.Single(r => r["ChatLogName"] as string == "第一次")["ID"]);
                }
                // An explicit address overrides the saved one.
                using (var form = new DrivenMainForm("http://127.0.0.1:5888", new FileGptData(file)))
                {
                    Assert.Equal("http://127.0.0.1:5888", form.ServerAddress);
                }
            });
        }
        finally { File.Delete(file); }
    }
}
