/*
 * Exercises the data helpers on small in-memory tables: XML written to a fresh temp folder and
 * read back, row filtering, de-duplication, merging and copying, and the SQL text built from a
 * DataRow or DataTable. Ids builds a table with one int column, and IdsOf reads those ids back in
 * row order, so most assertions compare plain int arrays.
 */
using System.Data;
using LANVONEX;
using Xunit;

public class DataTests
{
    static DataTable Ids(params int[] ids)
    {
        var t = new DataTable("T");
        t.Columns.Add("id", typeof(int));
        foreach (var id in ids)
            t.Rows.Add(id);
        return t;
    }

    static int[] IdsOf(DataTable t) => t.Rows.Cast<DataRow>().Select(r => (int)r["id"]).ToArray();

    [Fact]
    public void Xml_files_round_trip()
    {
        var dir = Temp.Dir();
        var ds = new DataSet("D");
        ds.Tables.Add(Ids(7));
        Assert.True(工应.数据.写XML(ds, "d.xml", dir));
        // The value read back equals the string "7", not the int 7, so the table read from XML
        // holds the id as text.
        Assert.Equal("7", 工应.数据.读XML("d.xml", dir).Tables["T"].Rows[0]["id"]);
        var t = Ids(8);
        // The DataTable overload reports success with an empty string, where the DataSet overload
        // above returns true.
        Assert.Equal("", 工应.数据.写XML(t, "t.xml", dir));
        Assert.Equal("8", 工应.数据.读XML("t.xml", dir).Tables["T"].Rows[0]["id"]);
    }

    [Fact]
    public void Table_helpers()
    {
        var a = Ids(1, 2, 3, 3, 4);
        // Trace: 1,2,3,3,4 without the ids found in the second table (2) gives 1,3,3,4, and
        // removing duplicates then gives 1,3,4.
        工应.数据.从A表中排除B表存在的行(ref a, Ids(2), "id", "id");
        工应.数据.去重(ref a);
        Assert.Equal(new[] { 1, 3, 4 }, IdsOf(a));
        // The value is passed as the text "3", and it still matches the int cell holding 3.
        工应.数据.剔除某列带有某值的行(ref a, "3", "id");
        Assert.Equal(new[] { 1, 4 }, IdsOf(a));
        var text = new DataTable();
        text.Columns.Add("id");
        text.Rows.Add("5");
        // The source column holds the text "5", and the target's int column ends up with 5,
        // because IdsOf casts each value to int.
        工应.数据.安全合并表(text, ref a);
        Assert.Equal(new[] { 1, 4, 5 }, IdsOf(a));
        // Looks up a row taken from another table by its values: 5 sits at index 2 in 1,4,5.
        Assert.Equal(2, 工应.数据.安全获得序号(Ids(5).Rows[0], a));
        var d = new DataTable();
        d.Columns.Add("x", typeof(double));
        d.Columns.Add("y", typeof(float));
        d.Columns.Add("b", typeof(byte[]));
        var copy = d.NewRow();
        // The copy must keep the double, the float and the byte array exactly as they are.
        工应.数据.安全复制行(d.Rows.Add(3.75, 3.75f, new byte[] { 1, 2, 3 }), ref copy);
        Assert.Equal(new object[] { 3.75, 3.75f, new byte[] { 1, 2, 3 } }, copy.ItemArray);
    }

    [Fact]
    public void Sql_builders_leave_guid_columns_out_whole()
    {
        var t = new DataTable();
        t.Columns.Add("n", typeof(int));
        t.Columns.Add("g", typeof(Guid));
        t.Columns.Add("s", typeof(string));
        t.Columns.Add("skip");
        var r = t.Rows.Add(5, Guid.NewGuid(), "o'k", "x");
        // The Guid column and the column named "skip" are left out of both the column list and the
        // values, "d" is added with the given value 1, and the quote in o'k is doubled. The insert
        // quotes 5, but the update below does not.
        Assert.Equal("Insert T (n,s,d) VALUES ('5','o''k',1);select @@identity ",
            工应.数据.按照DataRow生成插入语句(r, "T", "skip", "d", "1"));
        Assert.Equal("Update T Set n = 5,s = 'o''k',d = 1 where id = 1",
            工应.数据.按照DataRow生成修改语句(r, "T", "skip", "d = 1", "id = 1"));
        // The select builder keeps every column, the Guid and "skip" included, and quotes each
        // value.
        Assert.Equal($"select '5' as n,'{r["g"]}' as g,'o''k' as s,'x' as skip", 工应.数据.DataRow硬造成Select语句(r));
        var c = new DataTable("C");
        c.Columns.Add("s");
        c.Columns.Add("d", typeof(double));
        // A string column maps to NVarChar(max) and a double to Decimal(38,10).
        Assert.Equal("CREATE TABLE C (s  NVarChar(max) ,d  Decimal(38,10) )", 对接模块.DataTable转Create语句(c));
    }
}
