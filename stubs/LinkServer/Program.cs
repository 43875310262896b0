// Stand-in replacement for the studio's link server that the game's fan-page button posts to.
using System.Net;
using System.Text;
using System.Text.Json;

int port = args.Length > 0 ? int.Parse(args[0]) : 5089;
string prefix = $"http://127.0.0.1:{port}/";

// Table of index -> redir, read from links.tsv beside the program ('#' lines are comments).
var table = new Dictionary<string, string>();
foreach (var line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "links.tsv")))
{
    var parts = line.Split('\t', 2);
    if (!line.StartsWith('#') && parts.Length == 2) table[parts[0].Trim()] = parts[1].Trim();
}

var listener = new HttpListener();
listener.Prefixes.Add(prefix);
listener.Start();
Console.WriteLine($"listening on {prefix}");
Console.Out.Flush();

while (true)
{
    var ctx = listener.GetContext();
    try
    {
        var req = ctx.Request;
        string body, index = "";
        if (req.HttpMethod != "POST")
        {
            ctx.Response.StatusCode = 405;
            body = JsonSerializer.Serialize(new { code = 0 });
        }
        else
        {
            string form;
            using (var reader = new StreamReader(req.InputStream, Encoding.UTF8)) form = reader.ReadToEnd();
            index = form.Split('&').Select(p => p.Split('=', 2))
                .Where(kv => kv.Length == 2 && WebUtility.UrlDecode(kv[0]) == "index")
                .Select(kv => WebUtility.UrlDecode(kv[1])).FirstOrDefault() ?? "";
            if (index == "") // no form field: fall back to the last path segment
                index = WebUtility.UrlDecode(req.Url!.AbsolutePath.TrimEnd('/').Split('/').Last());
            body = table.TryGetValue(index, out var redir)
                ? JsonSerializer.Serialize(new { code = 1, redir })
                : JsonSerializer.Serialize(new { code = 0 });
        }
        Console.WriteLine($"{req.HttpMethod} index={index} -> {body}");
        Console.Out.Flush();
        var bytes = Encoding.UTF8.GetBytes(body);
        ctx.Response.ContentType = "application/json";
        ctx.Response.ContentLength64 = bytes.Length;
        ctx.Response.OutputStream.Write(bytes);
        ctx.Response.Close();
    }
    catch (Exception e) { Console.WriteLine($"request failed: {e.Message}"); Console.Out.Flush(); }
}
