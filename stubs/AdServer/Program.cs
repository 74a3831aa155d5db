// Stand-in for the cross-promotion ad server behind http://ads.example/. It answers the two
// requests that AdvertisementManager makes: "/" (with any query) with the ad record ad.json, and
// "/upload/reklamlar/NAME" with the file NAME, both from the folder given as --folder (default:
// the sample folder beside it). Start it with --urls http://127.0.0.1:PORT; the game reaches it
// unchanged with http_proxy=http://127.0.0.1:PORT.
using Microsoft.AspNetCore.StaticFiles;

WebApplication app = WebApplication.CreateBuilder(args).Build();
string folder = Path.GetFullPath(app.Configuration["folder"] ?? Path.Combine(AppContext.BaseDirectory, "sample"));
FileExtensionContentTypeProvider types = new FileExtensionContentTypeProvider();

app.MapGet("/", () => Results.File(Path.Combine(folder, "ad.json"), "application/json"));
app.MapGet("/upload/reklamlar/{name}", (string name) =>
{
    string file = Path.Combine(folder, name);
    string type;
    if (!types.TryGetContentType(file, out type)) type = "application/octet-stream";
    return File.Exists(file) ? Results.File(file, type) : Results.NotFound();
});
app.Run();
