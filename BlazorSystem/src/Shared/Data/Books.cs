/*
 * Stores each user's books in the Books table and models a book's content as units of lessons
 * serialized to JSON. Books runs parameterized SQL through the YData_Sql behind the static
 * instance, so SetInstance must be called first. Until then, or if that instance is not a
 * YData_Sql, every method skips its SQL and GetAllBook returns an empty string. A book row is
 * found by UserName, BooksType and BooksName together. GetAllBook turns each row into a ShowBooks,
 * whose BooksContent setter parses the stored JSON into Units of Lessons. The Briefing and Level0
 * to Level2 word properties summarize them and are cached on the first non-empty read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using BlazorSystem.Shared.Service;
using LANVONEX;
using static LANVONEX.工;
using Newtonsoft.Json;

namespace BlazorSystem.Shared.Data
{
    public class Books:Service.Service
    {
        /// <summary>
        /// Sets the static instance, so the last call applies to every Books object at once.
        /// </summary>
        public void SetInstance(IBooks parent)
        {
            instance = parent;
        }
        public static IBooks instance { get; private set; }
        /// <summary>
        /// Null when instance is not a YData_Sql, which makes each method below skip its work.
        /// </summary>
        private static YData_Sql sqlInstance => instance as YData_Sql;

        public string DataName
        {
            get
            {
                return "LoginData";
            }
        }
        public string Tables
        {
            get
            {
                return "Books";
            }
        }

        /// <summary>
        /// Returns whatever GetDataSet supplies, or null when no delegate is set; the ! only
        /// silences the nullable warning.
        /// </summary>
        protected DataSet DataSets
        {
            get
            {
                return GetDataSet?.Invoke()!;
            }
        }
        public EnsureTableColumnEvent EnsureTableColumn { get; set; }
        public Func<bool> SaveConfiguration { get; set; }
        public Func<DataSet> GetDataSet { get; set; }
        /// <summary>
        /// Declares the five columns through the callback, but only for the table name "Books" and
        /// only when EnsureTableColumn is set. BooksContent uses YLongString because it holds the
        /// whole JSON of a book.
        /// </summary>
        public void EnsureFullTable(string tableName)
        {
            if (EnsureTableColumn != null && tableName == "Books")
            {
                EnsureTableColumn(tableName, "UserName", typeof(string));
                EnsureTableColumn(tableName, "BooksType", typeof(string));
                EnsureTableColumn(tableName, "BooksName", typeof(string));
                EnsureTableColumn(tableName, "BooksContent", typeof(YLongString));
                EnsureTableColumn(tableName, "Remark", typeof(YMediumString));
            }
        }

        /// <summary>
        /// Leaves DbType to the provider. A null value becomes "", so a null key part is stored and
        /// compared as an empty string rather than as NULL.
        /// </summary>
        private static void AddParameter(DbCommand cmd, string name, string value)
        {
            var para = cmd.CreateParameter();
            para.ParameterName = name;
            para.Value = value ?? "";
            cmd.Parameters.Add(para);
        }

        /// <summary>
        /// Replaces a book by first deleting any row with the same user, type and name and then
        /// inserting a new one. Repeated calls with the same three values therefore leave one row.
        /// </summary>
        public void NewBook(string UserName, string BooksType, string BooksName, string BooksContent, string Remark)
        {
            var cmd = sqlInstance?.SqlConnect?.GetCommand();
            if (cmd != null)
            {
                cmd.Parameters.Clear();
                // The three key parameters are added once and stay on the command, so the insert
                // below reuses them after the delete has run.
                AddParameter(cmd, "UserName", UserName);
                AddParameter(cmd, "BooksType", BooksType);
                AddParameter(cmd, "BooksName", BooksName);
                cmd.CommandText =
                    $"Delete from {Tables.Split(',')[0]} where UserName = @UserName and BooksType = @BooksType and BooksName = @BooksName";
                cmd.ExecuteNonQuery();

                cmd.CommandText =
                    $"Insert into {Tables.Split(',')[0]} (UserName,BooksType,BooksName,BooksContent,Remark) values (@UserName,@BooksType,@BooksName,@BooksContent,@Remark)";

                // Content and Remark go as AddParameter sends values, null as ""; a null from
                // GetParameter leaves that parameter out.
                var para = sqlInstance?.SqlConnect?.GetParameter();
                if (para != null)
                {
                    para.ParameterName = "BooksContent";
                    para.Value = BooksContent ?? "";
                    cmd.Parameters.Add(para);
                }
                para = sqlInstance?.SqlConnect?.GetParameter();
                if (para != null)
                {
                    para.ParameterName = "Remark";
                    para.Value = Remark ?? "";
                    cmd.Parameters.Add(para);
                }

                // Runs the insert with all five parameters, then releases the command through
                // DisposeCommand, as the other methods do.
                cmd.ExecuteNonQuery();

                sqlInstance?.SqlConnect?.DisposeCommand(cmd);
            }
        }
        /// <summary>
        /// Changes only the content and remark of the row matching the three key values. As with
        /// any SQL UPDATE, no match writes nothing, so NewBook is the way to create a book.
        /// </summary>
        public void ChangeBook(string UserName, string BooksType, string BooksName, string BooksContent, string Remark)
        {
            var cmd = sqlInstance?.SqlConnect?.GetCommand();
            if (cmd != null)
            {
                cmd.Parameters.Clear();
                cmd.CommandText =
                    $"Update {Tables.Split(',')[0]} Set BooksContent=@BooksContent,Remark=@Remark where UserName = @UserName and BooksType = @BooksType and BooksName = @BooksName";
                var para = sqlInstance?.SqlConnect?.GetParameter();
                if (para != null)
                {
                    para.ParameterName = "BooksContent";
                    para.Value = BooksContent ?? "";
                    cmd.Parameters.Add(para);
                }
                para = sqlInstance?.SqlConnect?.GetParameter();
                if (para != null)
                {
                    para.ParameterName = "Remark";
                    para.Value = Remark ?? "";
                    cmd.Parameters.Add(para);
                }
                AddParameter(cmd, "UserName", UserName);
                AddParameter(cmd, "BooksType", BooksType);
                AddParameter(cmd, "BooksName", BooksName);
                cmd.ExecuteNonQuery();

                sqlInstance?.SqlConnect?.DisposeCommand(cmd);
            }
        }

        /// <summary>
        /// Deletes every row matching the three key values; if none match, the table is left as it
        /// is.
        /// </summary>
        public void DeleteBook(string UserName, string BooksType, string BooksName)
        {
            var cmd = sqlInstance?.SqlConnect?.GetCommand();
            if (cmd != null)
            {
                cmd.Parameters.Clear();
                cmd.CommandText =
                    $"delete from {Tables.Split(',')[0]} where UserName = @UserName and BooksType = @BooksType and BooksName = @BooksName";
                AddParameter(cmd, "UserName", UserName);
                AddParameter(cmd, "BooksType", BooksType);
                AddParameter(cmd, "BooksName", BooksName);
                cmd.ExecuteNonQuery();

                sqlInstance?.SqlConnect?.DisposeCommand(cmd);
            }
        }
        /// <summary>
        /// ExecuteScalar gives the BooksContent of the first matching row, or null when none
        /// matches. The result goes through 转.ToString either way, including when no command was
        /// available.
        /// </summary>
        public string ReadBook(string UserName, string BooksType, string BooksName)
        {
            object result = null;
            var cmd = sqlInstance?.SqlConnect?.GetCommand();
            if (cmd != null)
            {
                cmd.Parameters.Clear();
                cmd.CommandText =
                    $"Select BooksContent from {Tables.Split(',')[0]} where UserName = @UserName and BooksType = @BooksType and BooksName = @BooksName";
                AddParameter(cmd, "UserName", UserName);
                AddParameter(cmd, "BooksType", BooksType);
                AddParameter(cmd, "BooksName", BooksName);
                result = cmd.ExecuteScalar();

                sqlInstance?.SqlConnect?.DisposeCommand(cmd);
            }
            return 转.ToString(result);
        }

        /// <summary>
        /// Returns a JSON array of ShowBooks for all of the user's books. It returns "" when no
        /// command is available or when anything fails outside the per-row step, and such failures
        /// are logged with their stack trace.
        /// </summary>
        public string GetAllBook(string UserName)
        {
            var ret = "";
            try
            {
                DataTable dt = null;
                var cmd = sqlInstance?.SqlConnect?.GetCommand();
                if (cmd != null)
                {
                    cmd.Parameters.Clear();
                    cmd.CommandText = $"Select * from {Tables.Split(',')[0]} where UserName = @UserName ";
                    AddParameter(cmd, "UserName", UserName);
                    dt = new DataTable();
                    // The reader is read completely into dt before the command is released.
                    using (var reader = cmd.ExecuteReader())
                    {
                        dt.Load(reader);
                    }

                    sqlInstance?.SqlConnect?.DisposeCommand(cmd);
                }
                if (dt != null)
                {
                    var books = new List<ShowBooks>();
                    foreach (DataRow dr in dt.Rows)
                    {
                        // A row whose ShowBooks cannot be built is skipped, so one bad record does
                        // not empty the whole list.
                        try
                        {
                            var book = new ShowBooks(dr);
                            books.Add(book);
                        }
                        catch (Exception e)
                        {
                            continue;
                        }
                    }
                    // Newtonsoft serializes each ShowBooks by its public members. The output
                    // therefore holds the Units field, BooksContent again as a JSON string, and
                    // the Briefing and word summaries computed from them.
                    ret = JsonConvert.SerializeObject(books);
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Log(e.Message + ":" + e.StackTrace);
            }

            return ret;
        }
    }

    /// <summary>
    /// 课文类
    /// </summary>
    public class Lesson
    {
        // For binding GUID
        public string Id { get; private set; } = Guid.NewGuid().ToString();
        // Name in the unit
        public string LessonName { get; set; } = string.Empty;
        public string Title { get; set; } = string.Empty;
        public string Content { get; set; } = string.Empty;
        public string ReadingWords { get; set; } = string.Empty;
        public string WritingWords { get; set; } = string.Empty;
        public string Accumulation { get; set; } = string.Empty;

        /// <summary>
        /// Caches for Level1Words and Level2Words, filled on the first read that gives a non-empty
        /// result.
        /// </summary>
        private string l1w = "";
        private string l2w = "";

        public Lesson()
        {
        }
        /// <summary>
        /// Adds the new lesson to parent.Lessons and links it back, so unit and lesson point at
        /// each other. A null parent throws when Lessons is reached.
        /// </summary>
        public Lesson(Unit parent)
        {
            unit = parent;
            parent.Lessons.Add(this);
            Id = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Copies the unit link and the six text fields, but not Id or the cached word strings. It
        /// also does not add this lesson to from.unit.Lessons.
        /// </summary>
        public void CopyFrom(Lesson from)
        {
            unit = from.unit;
            LessonName = from.LessonName;
            Title = from.Title;
            Content = from.Content;
            ReadingWords = from.ReadingWords;
            WritingWords = from.WritingWords;
            Accumulation = from.Accumulation;
        }

        /// <summary>
        /// Not set by JSON deserialisation through the parameterless constructor, so lessons loaded
        /// from stored JSON have an empty UnitName. Not written either: the unit lists the lesson.
        /// </summary>
        [JsonIgnore]
        public Unit unit { get; private set; }
        public string UnitName { get => unit?.UnitName ?? ""; }
        /// <summary>
        /// Level0Words is WritingWords as stored, without removing repeats.
        /// </summary>
        public string Level0Words { get=>WritingWords; }
        /// <summary>
        /// The distinct characters of ReadingWords; e.g. "abca" gives the three characters a, b and
        /// c. The result is cached once non-empty, so later changes to ReadingWords, including
        /// through CopyFrom, do not show here.
        /// </summary>
        public string Level1Words 
        { 
            get
            {
                if (string.IsNullOrEmpty(l1w))
                {
                    var SetL1W = new HashSet<char>(ReadingWords);
                    l1w = new string(SetL1W.ToArray());
                }
                return l1w;
            }
        }
        /// <summary>
        /// The distinct characters of Content and Title together, cached the same way; e.g. Content
        /// "ab" and Title "bc" give a, b and c.
        /// </summary>
        public string Level2Words 
        { 
            get
            {
                if (string.IsNullOrEmpty(l2w))
                {
                    var SetL2W = new HashSet<char>(Content);
                    SetL2W.UnionWith(Title);
                    l2w = new string(SetL2W.ToArray());
                }
                return l2w;
            }
        }
    }
    /// <summary>
    /// 单元类
    /// </summary>
    public class Unit
    {
        // Name in the book
        public string UnitName { get; set; } = string.Empty;
        private string bf = "";
        private string l0w = "";
        private string l1w = "";
        private string l2w = "";

        /// <summary>
        /// Each Unit starts with a new Id and an empty Lessons list, so Lessons is not null unless
        /// it is set to null.
        /// </summary>
        public Unit()
        {
            Id = Guid.NewGuid().ToString();
            Lessons = new List<Lesson>();
        }
        // For binding GUID
        public string Id { get; private set; }
        public List<Lesson> Lessons { get; set; }

        /// <summary>
        /// 简介
        /// </summary>
        public string Briefing
        {
            get
            {
                if (string.IsNullOrEmpty(bf))
                {
                    var showBriefingCount = 6;
                    var count = 0;
                    foreach (Lesson lesson in Lessons)
                    {
                        if (count >= showBriefingCount)
                        {
                            if (!string.IsNullOrEmpty(bf))
                                bf += System.Environment.NewLine + "...";
                            break;
                        }

                        if (!string.IsNullOrEmpty(bf) && !string.IsNullOrEmpty(lesson.Title))
                        {
                            bf += System.Environment.NewLine;
                        }

                        bf += lesson.Title;
                        count++;
                    }
                }

                return bf;
            }
        }

        /// <summary>
        /// Union of each lesson's Level0Words, i.e. the distinct characters of all writing words.
        /// Like the other two levels, it is cached on the first non-empty read.
        /// </summary>
        public string Level0Words 
        { 
            get
            {
                if (string.IsNullOrEmpty(l0w))
                {
                    var SetL0W = new HashSet<char>();
                    foreach (Lesson lesson in Lessons)
                    {
                        SetL0W.UnionWith(lesson.Level0Words);
                    }
                    l0w = new string(SetL0W.ToArray());
                }
                return l0w;
            }
        }
        /// <summary>
        /// Union of each lesson's distinct reading-word characters, cached the same way.
        /// </summary>
        public string Level1Words
        {
            get
            {
                if (string.IsNullOrEmpty(l1w))
                {
                    var SetL1W = new HashSet<char>();
                    foreach (Lesson lesson in Lessons)
                    {
                        SetL1W.UnionWith(lesson.Level1Words);
                    }
                    l1w = new string(SetL1W.ToArray());
                }
                return l1w;
            }
        }
        /// <summary>
        /// Union of each lesson's distinct Content and Title characters, cached the same way.
        /// </summary>
        public string Level2Words
        {
            get
            {
                if (string.IsNullOrEmpty(l2w))
                {
                    var SetL2W = new HashSet<char>();
                    foreach (Lesson lesson in Lessons)
                    {
                        SetL2W.UnionWith(lesson.Level2Words);
                    }
                    l2w = new string(SetL2W.ToArray());
                }
                return l2w;
            }
        }
    }
    /// <summary>
    /// 用于列表显示的类
    /// </summary>
    public class ShowBooks
    {
        public string BooksType { get; set; } = "";
        public string BooksName { get; set; } = "";

        private string bf = "";
        private string _booksContent = "";

        public string Remark { get; set; } = "";
        /// <summary>
        /// 课本
        /// </summary>
        public HashSet<Unit> Units = new HashSet<Unit>();
        /// <summary>
        /// Caches for the three word levels. Like bf, they are filled on the first non-empty read
        /// and are not cleared when BooksContent is set again.
        /// </summary>
        private string l0w = "";
        private string l1w = "";
        private string l2w = "";

        public ShowBooks()
        {
        }
        /// <summary>
        /// Leaves the defaults when the row is null, has no table, or is Deleted or Detached, since
        /// reading a deleted row's values throws. Any other exception while reading is swallowed as
        /// well, keeping whatever was set so far. Each column is read only if the table has it.
        /// </summary>
        public ShowBooks(DataRow BooksRecord)
        {

            if (BooksRecord == null)
            {
                return;
            }
            try
            {
                if (BooksRecord.Table == null
                    || BooksRecord.RowState is DataRowState.Deleted
                    or DataRowState.Detached)
                {
                    return;
                }
                if (BooksRecord.Table.Columns.Contains("BooksType"))
                    BooksType = 转.ToString(BooksRecord["BooksType"]);
                if (BooksRecord.Table.Columns.Contains("BooksName"))
                    BooksName = 转.ToString(BooksRecord["BooksName"]);
                // Going through the BooksContent setter parses the stored JSON into Units.
                if (BooksRecord.Table.Columns.Contains("BooksContent"))
                    BooksContent = 转.ToString(BooksRecord["BooksContent"]);
                if (BooksRecord.Table.Columns.Contains("Remark"))
                    Remark = 转.ToString(BooksRecord["Remark"]);
            }
            catch (Exception e)
            {

            }

        }

        /// <summary>
        /// The getter always re-serializes Units, so it reflects changes made to Units and may
        /// differ in layout from the string last set. If serialization throws, the previously held
        /// string is returned.
        /// </summary>
        public string BooksContent
        {
            get
            {
                if (Units == null)
                {
                    Units = new HashSet<Unit>();
                }
                try
                {
                    _booksContent = JsonConvert.SerializeObject(Units);
                }
                catch (Exception e)
                {
                }

                return _booksContent;
            }
            // Invalid JSON, a null value, or JSON that parses to null such as "null" leaves an
            // empty Units set. The raw string is still kept in _booksContent.
            set
            {
                HashSet<Unit>? units = null;
                try
                {
                    units = JsonConvert.DeserializeObject<HashSet<Unit>>(value);
                }
                catch (Exception e)
                {
                }

                if (units == null) units = new HashSet<Unit>();

                Units = units;
                _booksContent = value;
            }
        }
        /// <summary>
        /// 简介
        /// </summary>
        public string Briefing
        {
            get
            {
                if (string.IsNullOrEmpty(bf))
                {
                    var showBriefingCount = 6;
                    var count = 0;
                    foreach (Unit unit in Units)
                    {
                        if (count >= showBriefingCount)
                        {
                            if (!string.IsNullOrEmpty(bf))
                                bf += System.Environment.NewLine + "...";
                            break;
                        }

                        if (!string.IsNullOrEmpty(bf) && !string.IsNullOrEmpty(unit.UnitName))
                        {
                            bf += System.Environment.NewLine;
                        }

                        bf += unit.UnitName;
                        count++;
                    }
                }

                return bf;
            }
        }
        /// <summary>
        /// Union of every unit's level words, so each level holds the distinct characters across
        /// the whole book.
        /// </summary>
        public string Level0Words
        {
            get
            {
                if (string.IsNullOrEmpty(l0w))
                {
                    var SetL0W = new HashSet<char>();
                    foreach (Unit unit in Units)
                    {
                        SetL0W.UnionWith(unit.Level0Words);
                    }
                    l0w = new string(SetL0W.ToArray());
                }
                return l0w;
            }
        }
        public string Level1Words
        {
            get
            {
                if (string.IsNullOrEmpty(l1w))
                {
                    var SetL1W = new HashSet<char>();
                    foreach (Unit unit in Units)
                    {
                        SetL1W.UnionWith(unit.Level1Words);
                    }
                    l1w = new string(SetL1W.ToArray());
                }
                return l1w;
            }
        }
        public string Level2Words
        {
            get
            {
                if (string.IsNullOrEmpty(l2w))
                {
                    var SetL2W = new HashSet<char>();
                    foreach (Unit unit in Units)
                    {
                        SetL2W.UnionWith(unit.Level2Words);
                    }
                    l2w = new string(SetL2W.ToArray());
                }
                return l2w;
            }
        }

    }
}
