/*
 * Drives MainForm end to end against the shared test server: User puts scripted, timed input in
 * place of MainForm's modal dialogs, and each test signs in and then covers registration, service
 * and model choice, chat saving, and sheet and database translation. Every test runs its forms on
 * the Ui thread inside its own temporary folder, which holds the GptData file, so a second
 * DrivenMainForm on the same file sees what the first one saved. Answer has to be set before
 * calling the MainForm method that opens the dialog, because RunDialog hands each dialog to Answer
 * as it opens.
 */
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using BlazorSystem.Server.Components;
using ChatAI_Translater;
using LANVONEX;
using Xunit;

/// <summary>
/// A user at the client: MainForm's dialogs are shown modally, and a timer then closes each
/// message box with its first button (its text goes to Messages), answers a file dialog with a
/// path, and runs the next step on the dialog while it is enabled; a dialog still open and enabled
/// after its steps is closed.
/// </summary>
static class User
{
    /// <summary>
    /// Each dialog the form runs gets a fresh queue built from the same steps, so every dialog that
    /// one call opens replays the whole step list from the start.
    /// </summary>
    public static void Answer(DrivenMainForm main, string savePath, params Action<Form>[] steps) =>
        main.Answer = dialog => Show(dialog, main.Messages, savePath, new Queue<Action<Form>>(steps));

    /// <summary>
    /// Shows the dialog modally while a 50 ms timer, ticking through the dialog's own message loop,
    /// plays the user. It returns the dialog's result, or rethrows the exception a step threw after
    /// that step closed the dialog.
    /// </summary>
    static DialogResult Show(Form dialog, List<string> messages, string savePath, Queue<Action<Form>> steps)
    {
        // Boxes already handled. HashSet.Add returns false for them, so a box still open on the
        // next tick is not filled or clicked again.
        var seen = new HashSet<Form>();
        // With no steps, as in User.Answer(form, output), message boxes and file dialogs are still
        // answered, but the dialog itself is never closed here.
        var given = steps.Count > 0;
        // Throwing inside the tick handler would escape into the message loop, so the exception is
        // held and rethrown after ShowDialog returns.
        Exception error = null;
        using (var timer = new System.Windows.Forms.Timer { Interval = 50 })
        {
            timer.Tick += (s, e) =>
            {
                // These types are not referenced here, so their type names are compared as
                // strings.
                var open = Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name is "MessageBoxForm" or "DialogForm").ToList();
                foreach (var box in open.Where(seen.Add))
                {
                    // A file dialog gets the save path typed into its only editable combo box, and
                    // Single throws if there is not exactly one. A message box's text is read by
                    // reflection from its private msgbox_text field.
                    if (box.GetType().Name == "DialogForm")
                        box.Controls.OfType<ComboBox>().Single(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = savePath;
                    else
                        messages.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                    // Uses AcceptButton if set, otherwise the first button in control order.
                    var button = box.AcceptButton ?? box.Controls.OfType<Button>().First();
                    // BeginInvoke defers the click until this tick has returned, so the box's
                    // modal loop ends outside the timer handler.
                    box.BeginInvoke((Action)button.PerformClick);
                }
                // Steps wait while a box is open, before the dialog is visible, and while it is
                // disabled, so each step acts on a dialog that is ready for input.
                if (open.Count > 0 || !dialog.Visible || !dialog.Enabled) return;
                // Once all steps have run, a dialog that has set no DialogResult is closed, and
                // ShowDialog then returns Cancel. For example, a login dialog still open after a
                // failed attempt is closed here.
                if (steps.Count == 0 && given && dialog.DialogResult == DialogResult.None) dialog.Close();
                if (steps.Count == 0) return;
                // Only one step runs per tick, so the dialog and any box it raises are handled
                // before the next step.
                try { steps.Dequeue()(dialog); }
                catch (Exception ex) { error = ex; dialog.Close(); }
            };
            timer.Start();
            var result = dialog.ShowDialog();
            if (error != null) throw error;
            return result;
        }
    }

    /// <summary>
    /// Searches nested controls too. Single throws unless exactly one control has the name, and the
    /// cast throws if that control is of another type.
    /// </summary>
    public static T Find<T>(Form form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();
    public static void Type(Form form, string name, string text) => Find<TextBox>(form, name).Text = text;
    public static void Click(Form form, string name) => Find<Button>(form, name).PerformClick();
}

/// <summary>
/// Tests in the Server collection share one ServerFixture and do not run in parallel with each
/// other.
/// </summary>
[Collection("Server")]
public class ClientServerTests
{
    private readonly ServerFixture server;
    public ClientServerTests(ServerFixture server) { this.server = server; }

    /// <summary>
    /// The folder is deleted recursively even when the test fails.
    /// </summary>
    static void InTempDir(Action<string> test)
    {
        var dir = Temp.Dir();
        try { test(dir); }
        finally { Directory.Delete(dir, true); }
    }

    /// <summary>
    /// Returns a step that fills in and submits the login dialog. The default station is the one
    /// the asserts at 96 and 101 expect.
    /// </summary>
    static Action<Form> Login(string user, string password, string station = "测试站") => login =>
    {
        User.Type(login, "txt_UserName", user);
        User.Type(login, "txt_Password", password);
        User.Type(login, "txt_Station", station);
        User.Click(login, "btn_Login");
    };

    /// <summary>A MainForm on the test server with a user registered and signed in through LoginForm.</summary>
    DrivenMainForm SignedIn(string dir, string user)
    {
        // Creates the user on the server before the form exists, with the password passed through
        // getMd5. The login step afterwards types the plain "pw".
        server.Post("/Register", new[] { user, 工应.WebAPI.getMd5("pw"), user + "@mail", "1" });
        var form = new DrivenMainForm(server.Address, new FileGptData(Path.Combine(dir, "g.xml")));
        User.Answer(form, null, Login(user, "pw"));
        // The only dialog is the login one, answered by the Login step.
        Assert.True(form.SignIn());
        return form;
    }

    [Fact]
    public void SignInGivesTheApiClientAndKeepsUserAndStation() => InTempDir(dir => Ui.Run(() =>
    {
        using (var form = SignedIn(dir, "cli-amy"))
        {
            Assert.NotNull(form.Api);
            // Checks that the Key the client holds maps back to this user for this station in the
            // server's login data.
            Assert.Equal("cli-amy", YLoginData.instance.CheckAuthGUID("测试站", (string)form.KeyRow["Key"]).Key);
            // Saved before disposing, so the reload at 99 reads the stored user and station.
            form.Data.SaveConfiguration();
        }
        var data = new FileGptData(Path.Combine(dir, "g.xml"));
        data.LoadConfiguration();
        Assert.Equal(("cli-amy", "测试站"), ((string)data.KTable.Rows[0]["username"], (string)data.KTable.Rows[0]["Station"]));

        // Started without an address, the client goes to the server of the last sign-in.
        using (var form = new DrivenMainForm(null, new FileGptData(Path.Combine(dir, "g.xml"))))
        {
            // Built with a null address, the form reads its server address from the saved file.
            Assert.Equal(server.Address, form.ServerAddress);
            // Four steps on one login dialog: empty user, empty password, wrong password, then
            // Cancel. Each of the first three raises a message box, which User records and closes
            // before the next step runs.
            User.Answer(form, null, Login("", "pw"), Login("cli-amy", ""), Login("cli-amy", "wrong"), login => User.Click(login, "btn_Cancel"));
            // A cancel after failed attempts leaves no API client.
            Assert.False(form.SignIn());
            Assert.Null(form.Api);
            Assert.Equal(new[] { "请填写用户名", "请填写密码", "登录失败:\r\n用户名或密码错误" }, form.Messages);
        }
    }));

    /// <summary>Whether anything dark is drawn inside the control's border (its label), as the screen shows it.</summary>
    static bool ShowsText(Control control)
    {
        // Refresh paints now, so the screen capture below sees the current label.
        control.Refresh();
        // Shrinks the client area by 6 px on the left and right and 4 px on the top and bottom so
        // the border is not sampled. For example, a 75×23 client area gives a 63×15 capture.
        var area = control.RectangleToScreen(Rectangle.Inflate(control.ClientRectangle, -6, -4));
        using (var shot = new Bitmap(area.Width, area.Height))
        {
            using (var graphics = Graphics.FromImage(shot))
                graphics.CopyFromScreen(area.Location, Point.Empty, area.Size);
            // Walks the pixels row by row (i % width is x, i / width is y) and stops at the first
            // one darker than 0.4 brightness. This only works if the button is actually on screen,
            // uncovered.
            return Enumerable.Range(0, area.Width * area.Height).Any(i => shot.GetPixel(i % area.Width, i / area.Width).GetBrightness() < 0.4f);
        }
    }

    /// <summary>
    /// The sign-in offered at the start is cancelled: the window stays open, and the new user
    /// registers (the dialog's buttons labelled) and signs in.
    /// </summary>
    [Fact]
    public void ANewUserRegistersFromTheOpenWindowAndSignsIn() => InTempDir(dir => Ui.Run(() =>
    {
        using (var form = new DrivenMainForm(server.Address, new FileGptData(Path.Combine(dir, "g.xml"))))
        {
            var offered = 0;
            // Counts the sign-in dialog offered when the window opens, and cancels it without
            // showing it.
            form.Answer = dialog => { offered++; return DialogResult.Cancel; };
            form.Show();
            // Pumps messages for up to 100 × 20 ms until the offer arrives.
            for (var i = 0; i < 100 && offered == 0; i++) { Application.DoEvents(); Thread.Sleep(20); }
            // One more pump, so whatever follows the cancelled offer is processed before the
            // window's visibility is checked.
            Application.DoEvents();
            Assert.Equal(1, offered);
            Assert.True(form.Visible);

            var labelled = false;
            User.Answer(form, null, register =>
            {
                // The labels are read from the screen while the register dialog is still up,
                // before any fields are filled.
                labelled = ShowsText(User.Find<Button>(register, "btn_Submit")) && ShowsText(User.Find<Button>(register, "btn_Cancel"));
                foreach (var (field, text) in new[] { ("txt_UserName", "cli-reg"), ("txt_Password", "pw-reg"), ("txt_Password2", "pw-reg"), ("txt_Mail", "reg@mail"), ("txt_Phone", "138") })
                    User.Type(register, field, text);
                User.Click(register, "btn_Submit");
            });
            Assert.True(form.Register());
            Assert.True(labelled);
            // The only message shown is the success message.
            Assert.Equal(new[] { "注册成功" }, form.Messages);
            User.Answer(form, null, Login("cli-reg", "pw-reg"));
            Assert.True(form.SignIn());
            Assert.NotNull(form.Api);
        }
    }));

    [Fact]
    public void ServiceListReachesTheSelectionAndTheModelChanges() => InTempDir(dir => Ui.Run(() =>
    {
        using (var form = SignedIn(dir, "cli-sel"))
        {
            // Filled by the step on the dialog and asserted after SelectService returns.
            string[] services = null, models = null, options = null;
            User.Answer(form, null, selection =>
            {
                var list = User.Find<ListView>(selection, "lvwService");
                services = list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
                list.Items.Cast<ListViewItem>().Single(i => i.Text == "通用翻译").Selected = true;
                // The model list is read after the service is selected, so it holds that service's
                // models.
                list = User.Find<ListView>(selection, "lvwModel");
                models = list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
                list.Items.Cast<ListViewItem>().Single(i => i.Text == "chat-fast").Selected = true;
            });
            Assert.True(form.SelectService());
            Assert.Equal(new[] { "通用翻译" }, services);
            Assert.Equal(new[] { "chat-standard", "chat-fast" }, models);
            Assert.Equal("通用翻译的chat-fast", form.ServiceModel);

            User.Answer(form, null, choice =>
            {
                var box = User.Find<ComboBox>(choice, "cbx_Models");
                options = box.Items.Cast<string>().ToArray();
                box.SelectedItem = "chat-standard";
                User.Click(choice, "btn_Select");
            });
            Assert.True(form.SelectModel());
            // The model choice dialog offers the same models that were listed for the service.
            Assert.Equal(models, options);
            Assert.Equal(("通用翻译", "chat-standard"), (form.Service, form.Model));
        }
    }));

    [Fact]
    public void DialogIsTranslatedAndTheConversationSaved() => InTempDir(dir => Ui.Run(() =>
    {
        using (var form = SignedIn(dir, "cli-chat"))
        {
            form.ServiceModel = "通用翻译的chat-fast";
            form.txt_Background.Text = "客服对话";
            // The test server returns the text prefixed with the bracketed target language, as the
            // expected value shows.
            Assert.Equal("[English] 你好，世界", form.TranslateDialog("你好，世界", "English", "客服对话")?.Message);
            // SaveChat asks for the conversation's name in a question dialog.
            User.Answer(form, null, question =>
            {
                User.Type(question, "textBox1", "问候");
                User.Click(question, "btn_Accept");
            });
            Assert.True(form.SaveChat());
            form.Data.SaveConfiguration();
        }
        // After a restart the conversation is listed by its name and reopens.
        using (var form = new DrivenMainForm(server.Address, new FileGptData(Path.Combine(dir, "g.xml"))))
        {
            // Selecting the saved name loads the background and the transcript back into their
            // text boxes.
            form.cbx_ChatLog.SelectedItem = "问候";
            Assert.Equal(("客服对话", "原文：你好，世界\r\n译文：[English] 你好，世界\r\n\r\n"), (form.txt_Background.Text, form.txt_Chat.Text));
        }
    }));

    /// <summary>
    /// With the first translation type (f2c) cells holding Chinese are skipped: the last row is
    /// skipped whole, the empty cell is not sent.
    /// </summary>
    [Fact]
    public void SheetIsTranslatedIntoAnXls() => InTempDir(dir =>
    {
        var sheet = new DataTable("货品");
        sheet.Columns.Add("编号");
        sheet.Columns.Add("名称");
        sheet.Columns.Add("说明");
        sheet.Rows.Add("1", "apple", "red fruit");
        sheet.Rows.Add("2", "pear", "");
        sheet.Rows.Add("3", "苹果", "水果");
        var input = Path.Combine(dir, "in.xls");
        var output = Path.Combine(dir, "out.xls");
        // The input xls is written before any form exists.
        MainForm.WriteSheet(sheet, input);
        Ui.Run(() =>
        {
            using (var form = SignedIn(dir, "cli-sheet"))
            {
                form.ServiceModel = "通用翻译的chat-fast";
                form.txt_Language.Text = "English";
                form.OpenSheet(input);
                // dgv_Columns rows follow the sheet's columns: row 1 is 名称 and row 2 is 说明, which
                // is written to Note.
                form.dgv_Columns.Rows[1].Cells[form.col_Translate.Index].Value = true;
                form.dgv_Columns.Rows[2].Cells[form.col_Translate.Index].Value = true;
                form.dgv_Columns.Rows[2].Cells[form.col_ToColumn.Index].Value = "Note";
                // Without steps, only the save file dialog gets the output path, and message boxes
                // are closed.
                User.Answer(form, output);
                Assert.True(form.StartTranslate());
            }
        });
        // The first column holds the source row's index.
        var rows = MainForm.ReadSheet(output).Rows.Cast<DataRow>().Select(r => $"{r[0]}:{r["名称_translated"]}:{r["Note_translated"]}");
        // Row 0 has both columns translated. Row 1 has only its name, since its empty note is not
        // sent. Row 2 is absent. Sorting makes the order the rows come back in irrelevant.
        Assert.Equal(new[] { "0:[English] apple:[English] red fruit", "1:[English] pear:" }, rows.OrderBy(r => r));
    });

    [Fact]
    public void DatabaseTableIsTranslatedIntoUpdateStatements() => InTempDir(dir =>
    {
        // A database of its own for this run, dropped in the finally block.
        var db = TestDb.NewPrefix();
        var root = TestDb.Connect();
        root.ExecuteNonQuery($"CREATE DATABASE {db}");
        try
        {
            var conn = TestDb.Connect(db);
            conn.ExecuteNonQuery("CREATE TABLE goods (id INT PRIMARY KEY, name VARCHAR(40), note TEXT)");
            // Row 8 has a NULL note and row 9 holds only Chinese.
            conn.ExecuteNonQuery("INSERT INTO goods VALUES (7, 'apple', 'red'), (8, 'pear', NULL), (9, '苹果', '水果')");
            var script = Path.Combine(dir, "out.sql");
            Ui.Run(() =>
            {
                using (var form = SignedIn(dir, "cli-db"))
                {
                    form.ServiceModel = "通用翻译的chat-fast";
                    form.txt_Language.Text = "English";
                    form.UseDatabase("MySQL", "127.0.0.1", TestDb.Port, "root", "");
                    form.SelectDatabase(db);
                    form.SelectTable("goods");
                    // The id column is the key that identifies rows in the generated statements.
                    form.dgv_Columns.Rows[0].Cells[form.col_Key.Index].Value = true;
                    form.dgv_Columns.Rows[1].Cells[form.col_Translate.Index].Value = true;
                    form.dgv_Columns.Rows[2].Cells[form.col_Translate.Index].Value = true;
                    User.Answer(form, script);
                    // Keeps the answer User installed, so the wrapper can hook the progress dialog
                    // and then delegate to it.
                    var answer = form.Answer;
                    form.Answer = dialog =>
                    {
                        // As the rows go out, the user steps back to the first row and marks its note as needing no work.
                        var progress = (DataBaseTranslateProgress)dialog;
                        var translate = progress.translateEvent;
                        // Wraps the translation call so the user's clicks happen while a batch is
                        // in flight, then forwards the call unchanged.
                        progress.translateEvent = (missions, type, moreInfo, language) =>
                        {
                            // Invoke runs the clicks on the dialog's thread and blocks until they
                            // finish, so the skip is set before the batch result comes back.
                            progress.Invoke((Action)(() =>
                            {
                                User.Click(progress, "btn_PrevRow");
                                User.Click(progress, "btn_PrevRow");
                                User.Find<CheckBox>(progress, "chk_Skip").Checked = true;
                            }));
                            return translate(missions, type, moreInfo, language);
                        };
                        return answer(dialog);
                    };
                    Assert.True(form.StartTranslate());
                }
            });
            // Run against the table, the statements must reach the rows of their keys.
            conn.ExecuteNonQuery(File.ReadAllText(script));
            var rows = conn.Fill("SELECT * FROM goods ORDER BY id").Rows.Cast<DataRow>().Select(r => string.Join(",", r.ItemArray));
            // Row 7 keeps its note "red" because of the skip. Row 8's NULL note shows as empty.
            // Row 9 is untouched.
            Assert.Equal(new[] { "7,[English] apple,red", "8,[English] pear,", "9,苹果,水果" }, rows);
        }
        finally { root.ExecuteNonQuery($"DROP DATABASE {db}"); }
    });
}
