/*
 * Pins down the text, type, JSON and docking-string helpers with literal inputs and expected
 * outputs, so each assertion is a worked example of one helper's rule. Every test builds its own
 * values and shares no state.
 */
using System.Data;
using LANVONEX;
using Xunit;

public class TextTests
{
    [Fact]
    public void Converts_text_and_objects()
    {
        // The number is read from the start of the text and the unit after it is dropped; a
        // leading currency sign is skipped as well, as the next line shows.
        Assert.Equal(12.5m, "12.5kg".ToDecimal());
        Assert.Equal(12m, 工.转.ToDecimal("¥12元"));
        Assert.Equal(42, 工.转.ToInt(" 42 "));
        Assert.Equal(42L, 工.转.ToLong(" 42 "));
        // "True" counts as 1 and DBNull as 0.
        Assert.Equal(1, "True".ToInt());
        Assert.Equal(0, DBNull.Value.ToInt());
        Assert.Equal(1234567890123L, "1234567890123".ToLong());
        // "0.5" does not count as true.
        Assert.False("0.5".ToBool());
        Assert.Equal("2024-01-02", 工.转.ToStandardDateTime("2024/01/02", false));
        // A date that cannot be read becomes the SQL literal null.
        Assert.Equal("null", 工.转.ToStandardDateTime_forSqlstr("no date"));
        // 3725 seconds = 3600 + 120 + 5, that is, 1 hour, 2 minutes and 5 seconds.
        Assert.Equal("1时2分5秒", 工.转.秒转换日期时间格式(3725));
        // Full-width letters, the ideographic space and the full-width digit become their ASCII
        // forms.
        Assert.Equal("ABC 1", 工.转.ToDBC("ＡＢＣ　１"));
        // Chinese numerals: the first is 100 plus 5; the second has no leading digit before ten,
        // so it reads as 10 plus 5.
        Assert.Equal("105", 工.转.Chinese2Num("一百零五"));
        Assert.Equal("15", 工.转.Chinese2Num("十五"));
    }

    [Theory]
    [InlineData("１２")]
    [InlineData("１２ｋｇ")]
    public void Full_width_numbers_convert_like_half_width(string text)
    {
        // Full-width digits count as digits, and a full-width unit after them is dropped, just as
        // "kg" is.
        Assert.Equal(12, 工.转.ToDecimal(text));
        Assert.Equal(12, 工.转.ToInt(text));
        Assert.Equal(12, 工.转.ToLong(text));
    }

    [Fact]
    public void String_helpers()
    {
        Assert.Equal("00042", 工.串.FillBits("42", 5));
        // Reads from the first opening mark to its matching close, so the nested pair stays in the
        // result.
        Assert.Equal("b(c)", 工.串.读引用("a(b(c))d", "(", ")"));
        // Commas inside a quote pair do not split the text, and the quotes stay in the piece.
        Assert.Equal(new[] { "a", "'b,c'", "d" }, 工.串.安全拆分("a,'b,c',d", ',', [new("'", "'")]));
        // The replacement is a single pass: each "--" becomes "-", and the result is not scanned
        // again.
        Assert.Equal("a-b-", 工.串.替换("a--b--", "--", "-"));
        // Containment ignores case.
        Assert.True(工.串.含("Hello", "LL"));
        Assert.Equal("heo", 工.串.排除("Hello", "l"));
        // Wraps the text in single quotes and doubles the quote inside it.
        Assert.Equal("'O''Brien'", 工.ShouldHaveString("O'Brien", "NULL"));
        var before = "";
        // Returns the first number in the text and puts the text before it into the ref argument.
        Assert.Equal("12.5", 工.串.提取数字("abc12.5kg", ref before));
        Assert.Equal("abc", before);
        // Only the first run of digits is taken, so 34 is ignored.
        Assert.Equal("12", 工.串.提取数字("12kg34", ref before));
        var date = "20240305";
        Assert.True(工.串.是日期吗(ref date));
        date = "hello";
        Assert.False(工.串.是日期吗(ref date));
        // February 31 does not exist, so this text is rejected even though it has the yyyyMMdd
        // shape of the first date.
        date = "20230231";
        Assert.False(工.串.是日期吗(ref date));
    }

    [Theory]
    [InlineData("123456", 3, "456")]
    [InlineData(123456L, 3, "456")]
    [InlineData(123456d, 3, "456")]
    [InlineData(42L, 5, "00042")]
    public void FillBits_keeps_the_last_digits(object code, int bits, string expected)
    {
        // The string, long and double overloads all keep the last bits digits of a longer number
        // and pad a shorter one with leading zeros: 123456 with 3 gives 456, and 42 with 5 gives
        // 00042.
        var result = code switch
        {
            string s => 工.串.FillBits(s, bits),
            long l => 工.串.FillBits(l, bits),
            _ => 工.串.FillBits((double)code, bits),
        };
        Assert.Equal(expected, result);
    }

    [Fact]
    public void Type_checks_and_attached_data()
    {
        Assert.True(new ArgumentNullException().Is(typeof(Exception)));
        Assert.False(new List<int>().Is(typeof(IEnumerable<int>)));
        Assert.True(new List<int>().With(typeof(IEnumerable<int>)));
        // As maps the anonymous object's properties to dictionary entries.
        Assert.Equal(2, new { a = 2 }.As<Dictionary<string, int>>()["a"]);
        var t = new DataTable();
        t.Columns.Add("a");
        // Values attached to the table and to a row travel with CopyWithData; the int 5 reads back
        // as a long.
        t.SetData("k", 5);
        t.Rows.Add("x").SetData("k", new[] { 1, 2 });
        var copy = t.CopyWithData();
        Assert.Equal(5L, copy.GetData<long>("k"));
        Assert.Equal(new[] { 1, 2 }, copy.Rows[0].GetData<int[]>("k"));
        // A missing key reads as null.
        Assert.Null(copy.GetData<string>("missing"));
    }

    [Fact]
    public void Json_round_trips()
    {
        var t = new DataTable("T");
        t.Columns.Add("n", typeof(int));
        t.Columns.Add("s", typeof(string));
        t.Rows.Add(1, "a,b:[c]");
        t.Rows.Add(2, "he said \"hi\"");
        t.Rows.Add(3, "{\"k\":\"v\"}");
        t.Rows.Add(4, "C:\\dir\\");
        // A string cell that holds JSON object text is embedded as raw JSON, not as a quoted
        // string.
        Assert.Contains("\"s\":{\"k\":\"v\"}", 工.WebConvert.DataTableToJson(t));
        // The round trip keeps the table name and the int column type.
        var back = 工.WebConvert.JsonToDataTable(工.WebConvert.DataTableToJson(t));
        Assert.Equal("T", back.TableName);
        Assert.Equal(typeof(int), back.Columns["n"].DataType);
        Assert.Equal(t.Rows[0].ItemArray, back.Rows[0].ItemArray);
        Assert.Equal(t.Rows[1].ItemArray, back.Rows[1].ItemArray);
        Assert.Equal(t.Rows[3].ItemArray, back.Rows[3].ItemArray);
        var list = new List<string> { "a", "b,[c]", "he said \"hi\"" };
        // List items with commas, brackets and quotes must survive a round trip.
        Assert.Equal(list, 工.WebConvert.JsonToList(工.WebConvert.ListToJson(list)));
        Assert.Empty(工.WebConvert.JsonToList("[]"));
        Assert.Empty(工.WebConvert.JsonToIntKeyDictionary("{}"));
        var dict = 工.WebConvert.JsonToDictionary(工.WebConvert.DictionaryToJson(new Dictionary<string, string> { ["k"] = "v", ["o"] = "[1,{}]" }));
        Assert.Equal("v", dict["k"]);
        Assert.Equal("[1,{}]", dict["o"]);
        var json = 工.WebConvert.DictionaryToJson(new Dictionary<string, string> { ["name"] = "amy", ["list"] = "[1,2,3]", ["obj"] = "{\"k\":\"v\"}" });
        // Values that read as a JSON array or object are written raw; plain values are quoted.
        Assert.Equal("{\"name\":\"amy\",\"list\":[1,2,3],\"obj\":{\"k\":\"v\"}}", json);
        Assert.Equal("{\"k\":\"v\"}", 工.WebConvert.JsonToDictionary(json)["obj"]);
        Assert.Equal("{\"1\":{\"k\":\"v\"}}", 工.WebConvert.DictionaryToJson(new Dictionary<int, string> { [1] = "{\"k\":\"v\"}" }));
        var say = 工.WebConvert.DictionaryToJson(new Dictionary<string, string> { ["1"] = "he said \"hi\"" });
        // For the same JSON, the string-key reader returns the value with its backslash escapes,
        // and the int-key reader returns the unescaped text.
        Assert.Equal("he said \\\"hi\\\"", 工.WebConvert.JsonToDictionary(say)["1"]);
        Assert.Equal("he said \"hi\"", 工.WebConvert.JsonToIntKeyDictionary(say)[1]);
    }

    [Fact]
    public void Docking_strings()
    {
        // The docking string starts as null, and each call creates or updates a field in it.
        string s = null;
        对接模块.添加或修改字段的值(ref s, "name", "a/b,c");
        对接模块.添加或修改字段的值(ref s, "age", "3");
        // Field names match without regard to case, so AGE updates age; the index 2 sets the
        // field's second value.
        对接模块.添加或修改字段的值(ref s, "AGE", 2, "x");
        对接模块.添加或修改字段的值(ref s, "name", 2, "Amy Li");
        Assert.Equal("a/b,c", 对接模块.读取字段值(s, "name"));
        Assert.Equal("x", 对接模块.读取字段值(s, "age", 2));
        对接模块.修改字段名称(ref s, "name", "title");
        Assert.Equal("x", 对接模块.读取字段值(s, "age", 2));
        Assert.Equal("Amy Li", 对接模块.读取字段值(s, "title", 2));
        对接模块.删除字段(ref s, "age");
        // Fields are "name/value/value" joined by commas; the slash and comma inside a value are
        // written as bracketed markers.
        Assert.Equal("title/a【斜杠】b【逗号】c/Amy Li", s);
        Assert.Equal("Amy Li", 对接模块.读取字段值(对接模块.合并对接字符串(s, "n/1"), "title", 2));
        // The merged string gives a row with one column per field, holding each field's first
        // value with the markers turned back into slash and comma.
        var row = 对接模块.对接字符串生成DataRow(对接模块.合并对接字符串(s, "n/1"));
        Assert.Equal("a/b,c", row["title"]);
        Assert.Equal("1", row["n"]);
        string back = null;
        对接模块.DataRow转对接字符串(row, ref back);
        // Converting back writes the fields in the row's column order, n first, and keeps only the
        // first value of each field.
        Assert.Equal("n/1,title/a【斜杠】b【逗号】c", back);
        string deep = null;
        // Setting the second value of a field in a null string creates it, and the value reads
        // back.
        对接模块.添加或修改字段的值(ref deep, "a", 2, "x");
        Assert.Equal("x", 对接模块.读取字段值(deep, "a", 2));
    }
}
