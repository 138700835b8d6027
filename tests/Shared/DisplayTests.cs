/*
 * Checks the text that pages show for models, services, message records and answer methods, built
 * from the strings those types parse.
 */
using BlazorSystem.Shared;
using BlazorSystem.Shared.Models;
using Xunit;

/// <summary>Model, service, message and method lists as the pages show them.</summary>
public class DisplayTests
{
    [Fact]
    public void ModelEntriesGiveNameDescriptionPriceAndFlags()
    {
        // Entries are separated by a comma and line break, fields by '/': name, description, price
        // rate and two flags. Missing fields give rate 0, both flags false and the free label; a
        // rate of 0.002 shows as 2.00 per thousand, 0.002 × 1000.
        var models = ModelInfo.GetModelInfoList("m1/Chat/0.002/1/0,\r\nm2/Draw");
        Assert.Equal(new[] { "m1|Chat|0.002|True|False|2.00元/1千点", "m2|Draw|0|False|False|免费" },
            models.Select(m => $"{m.Name}|{m.Description}|{m.PriceRate}|{m.IsPainter}|{m.IsViewer}|{m.ShowPrice}"));
    }

    [Theory]
    [InlineData("<服务名称>S</服务名称><服务介绍>D</服务介绍><政治安全>false</政治安全><警告>W</警告>", "S|D|W|政治风险")]
    [InlineData("<服务名称>S</服务名称><服务介绍>D</服务介绍><政治安全>true</政治安全>", "S|D||")]
    [InlineData("plain <text", "plain <text|||")]
    public void ServiceTextGivesItsPartsAndFlagsARiskyDescribedService(string text, string expected)
    {
        // Tagged text fills name, description and warning, and a false safety tag sets the risk
        // text; untagged text becomes the whole name.
        var service = new ServiceInfo(text);
        Assert.Equal(expected, $"{service.Name}|{service.Description}|{service.Warning}|{service.IsPoliticalSafe}");
    }

    [Theory]
    [InlineData("a<b>&'\"\r\nc", "a&lt;b&gt;&amp;&#39;&quot;<br>c")]
    [InlineData("1\n2\n3\n4\n5\n6\n7", "1<br>2<br>3<br>4<br>5<br>")]
    [InlineData("1\n\n3\n4\n5\n6\n7", "1<br>3<br>4<br>5<br>6<br>")]
    public void ShownTextIsEscapedBrokenIntoLinesAndCutToFiveLines(string text, string shown)
    {
        // Ask and answer are HTML-escaped, each line break becomes <br>, empty lines are dropped,
        // and only the first five lines are kept, each then ending in <br>.
        var show = new MessageRecords4Show(new MessageRecord("g", text, text, new Dictionary<string, string>()));
        Assert.Equal(shown, show.Ask);
        Assert.Equal(shown, show.Answer);
        Assert.True(new MessageRecords4Show(new MessageRecord("g", text, "url", new Dictionary<string, string>()) { IsImage = true }).record.IsImage);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void MethodsAreListedOncePerTitleInOrderWithDetailOnlyOnAFullCopy(bool full)
    {
        var mgr = new MethodMgr();
        mgr.Register(new AnswerMethod { Title = "A", SubTitle = "first", IntroduceUrl = "i", MainContentHtml = "m", DescriptionForAI = "d" });
        mgr.Register(new AnswerMethod { Title = "B" });
        mgr.Register(new AnswerMethod { Title = "A", SubTitle = "second" });
        // A repeated title keeps its first registration, and indexes follow registration order.
        var list = mgr.GetMethods(full);
        Assert.Equal(new[] { "0 A first", "1 B " }, list.Select(m => $"{m.Index} {m.Title} {m.SubTitle}"));
        Assert.Equal(full ? "imd" : "", list[0].IntroduceUrl + list[0].MainContentHtml + list[0].DescriptionForAI);
    }
}
