/*
 * Calls the content stores (books, concepts, headlines and posts) on the shared server's instances
 * and checks writes, changes, reads, lists and deletes. Several writes run under the th-TH culture
 * and are read back under the original one, and the test expects equal dates and times, so stored
 * values must not follow the current culture's format. Each write happens before the reads that
 * check it.
 */
using System.Globalization;
using BlazorSystem.Shared.Data;
using BlazorSystem.Shared.Service;
using Newtonsoft.Json;
using Xunit;

/// <summary>
/// The content services (library calls, no endpoint) on the stores the server's start made.
/// </summary>
[Collection("Server")]
public class ContentTests
{
    /// <summary>
    /// One fixed expiry with whole seconds, so exact equality after a round trip through the store
    /// is expected.
    /// </summary>
    static readonly DateTime Expire = new DateTime(2030, 5, 6, 7, 8, 9);

    [Fact]
    public void BooksAreWrittenChangedReadListedAndDeleted()
    {
        var books = Books.instance;
        var units = JsonConvert.SerializeObject(new[] { new Unit { UnitName = "Unit 1" } });
        books.NewBook("ann", "text", "b1", "[]", "first");
        // A second NewBook with the same user, type and name replaces the content, as ReadBook
        // shows.
        books.NewBook("ann", "text", "b1", units, "again");
        Assert.Equal(units, books.ReadBook("ann", "text", "b1"));

        books.ChangeBook("ann", "text", "b1", JsonConvert.SerializeObject(new[] { new Unit { UnitName = "Unit 2" } }), "changed");
        var shown = new ShowBooks();
        var unit = new Unit { UnitName = "Unit 3" };
        // The Lesson object is not kept; constructing it with the unit is enough for its title to
        // appear in BooksContent.
        new Lesson(unit) { Title = "Lesson 1" };
        shown.Units.Add(unit);
        Assert.Contains("Lesson 1", shown.BooksContent);
        var all = JsonConvert.DeserializeObject<List<ShowBooks>>(books.GetAllBook("ann"));
        var book = Assert.Single(all);
        // The listing holds one book, whose Briefing is the first unit's name from the change made
        // above.
        Assert.Equal(("text", "b1", "changed", "Unit 2"), (book.BooksType, book.BooksName, book.Remark, book.Briefing));

        books.DeleteBook("ann", "text", "b1");
        // A deleted book reads as "", and the user's list as an empty JSON array.
        Assert.Equal("", books.ReadBook("ann", "text", "b1"));
        Assert.Equal("[]", books.GetAllBook("ann"));
    }

    [Fact]
    public void ConceptsArePostedReadUpdatedAndDeleted()
    {
        var concepts = YConcepts.instance;
        Assert.True(concepts.ConnectionReady);
        // Written as a server whose culture counts years in its own calendar.
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("th-TH");
        var id = concepts.PostConcept("gravity", "things fall", Expire);
        CultureInfo.CurrentCulture = culture;
        var other = concepts.PostConcept("light", "it shines", Expire);
        // Ids are positive and grow with each post.
        Assert.True(id > 0 && other > id);
        var concept = concepts.GetConcepts().Single(c => c.ID == id);
        Assert.Equal(("gravity", "things fall", Expire), (concept.ConceptName, concept.ConceptContent, concept.ExpireTime));
        Assert.Equal("it shines", concepts.GetConceptContent("light"));
        // An unknown name gives "".
        Assert.Equal("", concepts.GetConceptContent("nothing"));

        CultureInfo.CurrentCulture = new CultureInfo("th-TH");
        var updated = concepts.UpdateConcept(id, "gravity", "things fall down", Expire.AddDays(1));
        CultureInfo.CurrentCulture = culture;
        Assert.True(updated);
        Assert.Equal("things fall down", concepts.GetConceptContent("gravity"));
        // The expiry written under th-TH reads back as the same date and time, one day later than
        // Expire.
        Assert.Equal(Expire.AddDays(1), concepts.GetConcepts().Single(c => c.ID == id).ExpireTime);

        Assert.True(concepts.DeleteConcept(id));
        Assert.DoesNotContain(concepts.GetConcepts(), c => c.ID == id);
        Assert.Equal("", concepts.GetConceptContent("gravity"));
    }

    [Fact]
    public void HeadLinesArePutChangedListedAndDeleted()
    {
        var service = ServiceMgr.Instance.GetService<HeadLineData>();
        var headlines = service.instance;
        var id = headlines.PutHeadLine("second", 2, Expire);
        // A later headline gets a larger id.
        Assert.True(id > 0 && headlines.PutHeadLine("first", 1, Expire) > id);
        // A server whose culture writes the day first and counts years in its own calendar.
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("th-TH");
        // Writes through the service as well as through its instance, and both must store the same
        // expiry.
        service.PutHeadLine("by the service", 3, Expire);
        headlines.ChangeHeadLine(id, "changed", 4, Expire.AddDays(1));
        CultureInfo.CurrentCulture = culture;
        Assert.Contains(headlines.GetHeadLines(true), l => l.Content == "by the service" && l.ExpireTime == Expire);

        var line = headlines.GetHeadLines(false).Single(l => l.ID == id);
        Assert.Equal(("changed", 4, Expire.AddDays(1)), (line.Content, line.Sequence, line.ExpireTime));

        headlines.DeleteHeadLine(id);
        Assert.DoesNotContain(headlines.GetHeadLines(true), l => l.ID == id);
    }

    [Fact]
    public void PostBooksArePostedChangedReadAndDeleted()
    {
        var posts = PostBookData.instance;
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("th-TH");
        // An empty id creates a new post, and a post's id in the same call updates that post.
        var posted = posts.Post("", "pat@mail", "Title", "<b>Body</b>");
        CultureInfo.CurrentCulture = culture;
        Assert.True(posted);
        var post = Assert.Single(posts.Get("", "pat@mail"));
        // Breif is the body with its markup removed, and a new post has no replies.
        Assert.Equal(("Title", "<b>Body</b>", "Body", 0), (post.Title, post.Content, post.Breif, post.ReplyCount));
        // The creation time must lie within the last minute of local time, even though the post
        // was written under th-TH.
        Assert.InRange(post.CreateTime, DateTime.Now.AddMinutes(-1), DateTime.Now);

        Assert.True(posts.Post(post.ID, "pat@mail", "New title", "New body"));
        Assert.Equal("New title", Assert.Single(posts.Get("", "pat@mail")).Title);
        Assert.Empty(posts.Get(post.ID, ""));

        Assert.True(posts.Post("", "pat@mail", "Reply", "Re"));
        var reply = posts.Get("", "pat@mail").Single(p => p.Title == "Reply");
        ((LANVONEX.YData_Sql)posts).SqlConnect.ExecuteNonQuery($"Insert into PostRelates (ParentID,ReplyID) Values ({post.ID},{reply.ID})");
        Assert.Equal(1, posts.Get("", "pat@mail").Single(p => p.ID == post.ID).ReplyCount);
        Assert.True(posts.Delete(reply.ID));
        Assert.Empty(posts.Get(post.ID, ""));
        // After the reply is deleted, the parent's ReplyCount is back to 0.
        Assert.Equal(0, Assert.Single(posts.Get("", "pat@mail")).ReplyCount);

        Assert.True(posts.Delete(post.ID));
        Assert.Empty(posts.Get("", "pat@mail"));
    }
}
