// Stand-in for the SMS web site (ver3.way2sms.com) that SMSClientLib logs in to and posts messages
// through. It answers only what Login.cs and SendSMS.cs send, on 127.0.0.1; a client reaches it
// through an HTTP proxy setting that points at 127.0.0.1:PORT.
// Start: dotnet run --project stubs/SmsSite -- PORT NAME:PASSWORD ...
using System.Collections.Concurrent;

var accounts = args.Skip(1).Select(a => a.Split(':', 2)).ToDictionary(a => a[0], a => a[1]);
var sessions = new ConcurrentDictionary<string, string>(); // session id -> the form's token
var sent = new ConcurrentQueue<string>();

var builder = WebApplication.CreateBuilder();
builder.WebHost.UseUrls("http://127.0.0.1:" + args[0]);
builder.Logging.ClearProviders();
var app = builder.Build();

string? Token(HttpContext ctx) =>
    ctx.Request.Cookies["JSESSIONID"] is { } id && sessions.TryGetValue(id, out var token) ? token : null;

app.MapPost("/auth.cl", async (HttpContext ctx) =>
{
    var form = await ctx.Request.ReadFormAsync();
    if (!accounts.TryGetValue(form["username"].ToString(), out var password) || password != form["password"])
        return Results.Redirect("/content/index.html?invalid");
    var id = Guid.NewGuid().ToString("N");
    sessions[id] = Guid.NewGuid().ToString("N");
    ctx.Response.Cookies.Append("JSESSIONID", id);
    return Results.Redirect("/jsp/Main.jsp");
});

// The client reads 100 characters past the last hidden input and every "<input" line as a field,
// so only the hidden inputs are input lines.
app.MapGet("/jsp/InstantSMS.jsp", (HttpContext ctx) => Token(ctx) is { } token
    ? Results.Content(string.Join("\r\n",
        "<html>", "<body>",
        "<form name=\"InstantSMS\" method=\"post\" action=\"/jsp/SendSMS.jsp\">",
        "<input type=\"hidden\" name=\"Token\" value=\"" + token + "\">",
        "<input type=\"hidden\" name=\"Action\" value=\"sendSMS\">",
        "<textarea name=\"textArea\" rows=\"4\" cols=\"40\"></textarea>",
        "<button type=\"submit\" name=\"Send1\">Send</button>",
        "</form>", "</body>", "</html>", ""), "text/html")
    : Results.StatusCode(403));

app.MapPost("/jsp/SendSMS.jsp", async (HttpContext ctx) =>
{
    var form = await ctx.Request.ReadFormAsync();
    if (Token(ctx) is not { } token || form["Token"] != token || form["Action"] != "sendSMS")
        return Results.StatusCode(403);
    if (form["MobNo"].ToString() is not { Length: 10 } number || !number.All(char.IsDigit))
        return Results.BadRequest(); // a mobile number is 10 digits
    var message = number + ": " + form["textArea"];
    Console.WriteLine(message);
    sent.Enqueue(message);
    return Results.Ok();
});

app.MapGet("/jsp/logout.jsp", (HttpContext ctx) =>
{
    if (ctx.Request.Cookies["JSESSIONID"] is { } id)
        sessions.TryRemove(id, out _);
    return Results.Content("<html><body>Logged out</body></html>", "text/html");
});

// The messages accepted so far, one a line.
app.MapGet("/sent", () => string.Join("\n", sent));

app.Run();
