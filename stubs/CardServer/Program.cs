// Stand-in for the card server, and, as the run's http_proxy, for the web that the code screen's
// connection check fetches: a request for any other host gets a small web page.
using System.Text.Json;

CardServer.Start(args.FirstOrDefault() ?? "http://127.0.0.1:8090").WaitForShutdown();

public static class CardServer
{
    const string WebPage = "<!doctype html><html itemscope=\"\" itemtype=\"http://schema.org/WebPage\" lang=\"en\"><head><title>Web</title></head><body></body></html>";

    static readonly Dictionary<string, string> UnknownCode = new()
    {
        ["nl"] = "Deze code is onbekend.",
        ["de"] = "Dieser Code ist unbekannt.",
        ["en"] = "This code is unknown.",
    };

    public static WebApplication Start(string url)
    {
        var builder = WebApplication.CreateBuilder();
        builder.Logging.ClearProviders();
        var app = builder.Build();
        app.Urls.Add(url);
        var folder = AppContext.BaseDirectory;
        var cards = JsonSerializer.Deserialize<Dictionary<string, Card>>(File.ReadAllText(Path.Combine(folder, "cards.json")));
        app.Use((context, next) => context.Request.Host.Host is "127.0.0.1" or "localhost" ? next(context) : context.Response.WriteAsync(WebPage));
        app.MapPost("/vrcard", async (HttpRequest request) =>
        {
            var form = await request.ReadFormAsync();
            if (cards.TryGetValue(form["vrcard_id"].ToString(), out var card))
            {
                var details = new Dictionary<string, string> { ["message"] = card.message, ["photo-1"] = $"http://{request.Host}/photos/{card.photo}" };
                return Results.Json(new { success = "1", details });
            }
            return Results.Json(new { success = "0", msg = UnknownCode.GetValueOrDefault(form["lang"].ToString(), UnknownCode["nl"]) });
        });
        app.MapGet("/photos/{name}", (string name) => Results.File(Path.Combine(folder, "photos", Path.GetFileName(name)), "image/png"));
        app.Start();
        return app;
    }

    record Card(string message, string photo);
}
