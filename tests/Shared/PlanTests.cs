/*
 * Checks plan limits and a user's rights as the server builds them. Limits parse from JSON
 * strings, several parts joined by '/', and write their state back through ExecutionString, which
 * is how a plan survives being read again. PrivilegeUser holds plans added with AddClass, each
 * under a guid; its callbacks record charges and removed plans into lists the tests inspect.
 */
using System.Data;
using BlazorSystem.Server.Components;
using BlazorSystem.Shared.Communication;
using BlazorSystem.Shared.Data;
using BlazorSystem.Shared.Models;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>Plan limits and the rights a user draws from them, built as the server builds them.</summary>
public class PlanTests
{
    static PlanTests()
    {
        // The template list is static and shared, so each type is registered only if nothing
        // registered it yet.
        if (!FunctionLimit.functionLimitTemplates.Contains(typeof(FunctionConsumptionLimit)))
            FunctionLimit.RegisterFunctionLimit<FunctionConsumptionLimit>();
        if (!FunctionLimit.functionLimitTemplates.Contains(typeof(FunctionTimeLimit)))
            FunctionLimit.RegisterFunctionLimit<FunctionTimeLimit>();
    }

    static string Points(int planned, int used = 0) => $"{{\"PlanedConsumption\":{planned},\"Consumpted\":{used},\"IsEnable\":true}}";
    static string Days(int days) => $"{{\"PlanedDays\":{days},\"IsEnable\":true}}";
    /// <summary>
    /// The spent count reaches the limit through the answer's dictionary under "Total".
    /// </summary>
    static AskResult Spent(int total) => new AskResult("", true, new Dictionary<string, string> { ["Total"] = total.ToString() });

    [Theory]
    [InlineData(0, 999, false)]
    [InlineData(400, 600, true)]
    public void PointsRunOutOnceTheUsedTotalReachesThePlan(int used, int total, bool expired)
    {
        var limit = new FunctionConsumptionLimit();
        Assert.True(limit.Parse(Points(1000, used)));
        Assert.False(limit.Expired);
        limit.Consumpt(Spent(total));
        // Consumption adds up: the plan expires once used plus spent reaches 1000, as 400 + 600
        // does, but not at 0 + 999.
        Assert.Equal(used + total, limit.Consumpted);
        Assert.Equal(expired, limit.Expired);
    }

    [Theory]
    [InlineData(30, false, false)]
    [InlineData(-1, false, true)]
    [InlineData(30, true, false)]
    [InlineData(-1, true, true)]
    public void DaysRunOutAfterTheirEndEvenWhenPaused(int days, bool pause, bool expired)
    {
        var limit = new FunctionTimeLimit();
        Assert.True(limit.Parse(Days(days)));
        // Pausing does not stop the clock: a plan whose days are over (-1) stays expired and one
        // with 30 days stays live, before and after its string is read back.
        if (pause) limit.IsEnable = false;
        Assert.Equal(expired, limit.Expired);
        var again = new FunctionTimeLimit();
        Assert.True(again.Parse(limit.ExecutionString));
        Assert.Equal(expired, again.Expired);
    }

    /// <summary>A day plan as the server stores it keeps its end when read again, so a restart gives it no new days.</summary>
    [Fact]
    public void ADayPlanKeepsItsEndThroughItsString()
    {
        var stored = new FunctionLimit();
        Assert.True(stored.Parse(Days(2)));
        var again = new FunctionLimit();
        Assert.True(again.Parse(stored.ExecutionString));
        // PlannedEndTime written at the first parse is kept on re-parse, so the end stays about
        // two days from now instead of moving.
        var end = JObject.Parse(again.ExecutionString)["PlannedEndTime"].Value<DateTime>();
        Assert.InRange(DateTime.Now.AddDays(2) - end, TimeSpan.Zero, TimeSpan.FromMinutes(1));

        var ended = new FunctionLimit();
        Assert.True(ended.Parse("{\"PlanedDays\":1,\"StartTime\":\"2020-01-01T00:00:00\",\"PlannedEndTime\":\"2020-01-02T00:00:00\",\"IsEnable\":true}"));
        Assert.True(ended.Expired);

        // Paused and resumed, a plan keeps the days it had used.
        var paused = new FunctionLimit();
        Assert.True(paused.Parse("{\"PlanedDays\":10,\"Consumpted\":\"3.00:00:00\",\"IsEnable\":false}"));
        // Resuming after 3 of 10 days were used sets the end to 10 − 3 = 7 days from now; the
        // quick pause and second resume add nothing.
        paused.IsEnable = true;
        paused.IsEnable = false;
        paused.IsEnable = true;
        end = JObject.Parse(paused.ExecutionString)["PlannedEndTime"].Value<DateTime>();
        Assert.InRange(DateTime.Now.AddDays(7) - end, TimeSpan.Zero, TimeSpan.FromMinutes(1));
    }

    [Fact]
    public void APlanOfSeveralPartsIsSpentWhenOnePartIsAndKeepsItsStateThroughItsString()
    {
        var plan = new FunctionLimit();
        Assert.True(plan.Parse(Points(1000) + "/" + Days(30)));
        Assert.False(plan.Expired);
        // Spending the whole 1000 points expires the plan even though its 30 days are untouched.
        plan.Consumpt(Spent(1000));
        Assert.True(plan.Expired);

        var again = new FunctionLimit();
        Assert.True(again.Parse(plan.ExecutionString));
        // Re-parsing gives the same string, still in two parts, and keeps the spent state.
        Assert.Equal(plan.ExecutionString, again.ExecutionString);
        Assert.Equal(2, again.ExecutionString.Split('/').Length);
        Assert.True(again.Expired);
    }

    /// <summary>A plan row as the server stores it; functions named with a leading '-' are denied.</summary>
    static UserClass Plan(string name, string limit, bool payPlan, params string[] functions)
    {
        var plans = new DataTable();
        foreach (var c in new[] { "ClassName", "ClassDescription", "IsStop", "LimitString", "PayPlan" })
            plans.Columns.Add(c);
        var rights = new DataTable();
        rights.Columns.Add("ClassName");
        rights.Columns.Add("FunctionName");
        rights.Columns.Add("Allow", typeof(int));
        foreach (var f in functions)
            rights.Rows.Add(name, f.TrimStart('-'), f.StartsWith("-") ? 0 : 1);
        return new UserClass(plans.Rows.Add(name, "", "0", limit, payPlan ? "1" : "0"), rights);
    }

    /// <summary>
    /// The service list gives the user's functions; the pay callback records "user:total" and the
    /// remove callback records "plan:guid".
    /// </summary>
    static PrivilegeUser User(List<string> removed, List<string> paid, params string[] functions) =>
        new PrivilegeUser("ann",
            functions.Select(f => new AIServiceConnectionItem(new AIService { ServiceName = f }, null, typeof(AIServiceSupplier))),
            (user, ask) => { paid.Add(user + ":" + ask.Total); return true; },
            (user, plan, limit) => { },
            (user, plan, guid) => { removed.Add(plan + ":" + guid); return true; });

    [Fact]
    public void TheNewestLivePlanWithTheFunctionGrantsItAndASpentPlanIsDropped()
    {
        var removed = new List<string>();
        var user = User(removed, new List<string>(), "chat", "draw", "read");
        user.AddClass(Plan("OldPlan", Points(1000), true, "chat", "draw", "paint"), "g1");
        user.AddClass(Plan("NewPlan", Points(10), true, "chat", "-read"), "g2");

        // NewPlan lacks draw, so the older plan grants it; NewPlan's denial of read wins although
        // the user has that service; paint is in a plan but not among the user's services.
        Assert.True(user.HasPrivilege("draw"));
        Assert.False(user.HasPrivilege("read"));
        Assert.False(user.HasPrivilege("paint"));

        // Spending goes to the newest plan: 10 points use up NewPlan, which is removed, and chat
        // falls back to OldPlan until 1000 more use that up too.
        user.Consumpt("chat", Spent(10));
        Assert.Equal(new[] { "NewPlan:g2" }, removed);
        Assert.True(user.HasPrivilege("chat"));

        user.Consumpt("chat", Spent(1000));
        Assert.Equal(new[] { "NewPlan:g2", "OldPlan:g1" }, removed);
        Assert.False(user.HasPrivilege("chat"));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void APayPlanChargesItsOwnLimitAndAnyOtherPlanChargesThePayEvent(bool payPlan)
    {
        var removed = new List<string>();
        var paid = new List<string>();
        var user = User(removed, paid, "chat");
        user.AddClass(Plan(payPlan ? "Paying" : "Free", Points(10), payPlan, "chat"), "g");

        // A pay plan is charged on its own limit and removed when spent, with no pay call; a free
        // plan calls the pay callback with "ann:10" and keeps the right.
        user.Consumpt("chat", Spent(10));
        Assert.Equal(payPlan ? new string[0] : new[] { "ann:10" }, paid);
        Assert.Equal(payPlan, removed.Any());
        Assert.Equal(!payPlan, user.HasPrivilege("chat"));
    }
}
