/*
 * Checks how the shared message types survive Newtonsoft JSON and how they read their contents:
 * AskResult and its typed form, JsonAnswer with its encoded message, and ChatInformation built
 * from a request dictionary.
 */
using BlazorSystem.Shared.Communication;
using BlazorSystem.Shared.DTO.ChatProcess;
using Newtonsoft.Json;
using Xunit;

/// <summary>What travels between the server, the AI services and the client.</summary>
public class CommunicationTests
{
    [Fact]
    public void TokenCountsAndTheImageTravelInsideOtherInfo()
    {
        var sent = new AskResult("hi", true, new Dictionary<string, string>()) { Prompt = 1, Completion = 2, Total = 3, ImageUrl = "u" };
        // A round trip through JSON keeps the token counts and image URL along with the message
        // and success flag.
        var back = JsonConvert.DeserializeObject<AskResult>(JsonConvert.SerializeObject(sent));
        Assert.Equal("hi|True|1|2|3|u", $"{back.Message}|{back.Success}|{back.Prompt}|{back.Completion}|{back.Total}|{back.ImageUrl}");
    }

    [Theory]
    [InlineData("{\"a\":\"1\"}", "1")]
    [InlineData("```json\n{\"a\":\"1\"}\n```", "1")]
    [InlineData("```\n{\"a\":\"1\"}\n```", "1")]
    [InlineData("no json here", null)]
    public void AnAnswerReadsItsJsonFencedOrNot(string message, string a)
    {
        // The typed result parses Data from the message, with or without a ```json or bare ```
        // fence; text with no JSON leaves Data null while Success stays true.
        var answer = new AskResult<Dictionary<string, string>>(new AskResult(message, true, new Dictionary<string, string>()));
        Assert.True(answer.Success);
        Assert.Equal(a, answer.Data?["a"]);
    }

    [Fact]
    public void ATypedReplyReadsBackFromItsJson()
    {
        var reply = JsonConvert.DeserializeObject<JsonAnswer<List<int>>>("{\"state\":2,\"message\":\"ok\",\"data\":[4,5]}");
        Assert.Equal("2|ok|4,5", $"{reply.state}|{reply.message}|{string.Join(",", reply.data)}");
    }

    [Fact]
    public void AnEncodedMessageHidesJsonPunctuationAndDecodesBack()
    {
        var text = "{\"a\":[1]}";
        // Built this way the message is stored encoded, so none of the characters :"{}[] appear in
        // it; DecodeMessage restores the original, also after a JSON round trip.
        var reply = new JsonAnswer("ok", text, "", true);
        Assert.DoesNotContain(reply.message, c => ":\"{}[]".Contains(c));
        reply.DecodeMessage();
        Assert.Equal(text, reply.message);
        var received = JsonConvert.DeserializeObject<JsonAnswer>(JsonConvert.SerializeObject(new JsonAnswer("ok", text, "", true)));
        received.DecodeMessage();
        Assert.Equal(text, received.message);
    }

    [Theory]
    [InlineData(true, "ann|s1|svc|m1|True|10|300|True")]
    [InlineData(false, "||||False|-1|-1|False")]
    public void ChatSettingsComeFromTheRequestAndMissingForcesStayUnset(bool given, string expected)
    {
        // Keys are read as given, including lowercase "servicename", "model" and "forceThink";
        // RefreshGUID "1" and AskForImage "1" become true, and with an empty dictionary the
        // strings stay empty and both forces stay at -1.
        var request = given ? new Dictionary<string, string>
        {
            ["UserName"] = "ann", ["Station"] = "s1", ["servicename"] = "svc", ["model"] = "m1",
            ["RefreshGUID"] = "1", ["forceThink"] = "10", ["forceLimit"] = "300", ["AskForImage"] = "1",
        } : new Dictionary<string, string>();
        var info = new ChatInformation(request);
        Assert.Equal(expected, $"{info.username}|{info.station}|{info.servicename}|{info.model}|{info.RefreshGUID}|{info.Think}|{info.Limit}|{info.AskForImage}");
    }

    [Fact]
    public void AChatResultTakesItsCountsFromTheAnswer()
    {
        var answer = new AskResult("hi", true, new Dictionary<string, string>()) { Prompt = 1, Completion = 2, Total = 3 };
        var info = new ChatInformation();
        // AcceptChatResult copies the three counts into ChatResult and keeps the answer itself as
        // the same instance.
        info.AcceptChatResult(answer);
        Assert.Equal("1|2|3", $"{info.ChatResult.Prompt}|{info.ChatResult.Completion}|{info.ChatResult.Total}");
        Assert.Same(answer, info.AskResult);
    }
}
