// Stand-in for the ad server (http://ads-server.example:8200/api/v3/) and the IP-location service
// (http://ip-api.com/line), which can't be had here. It listens on port 8200 for any host name, and the
// SDK reaches it through the proxy setting http_proxy=http://127.0.0.1:8200.
// Usage: dotnet run --project stubs/AdServer [-- <ads folder>]; the default ads folder is ads/ beside this file.
// The location it gives is in location.txt (country to AS, one a line); it prints each oracle and apollon post.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Web;

string ads = Path.GetFullPath(args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "ads"));
HttpListener listener = new HttpListener();
listener.Prefixes.Add("http://+:8200/");
listener.Start();
Console.WriteLine("ad server stand-in on port 8200, serving the ads in " + ads);
while (true)
{
    HttpListenerContext context = listener.GetContext();
    HttpListenerRequest request = context.Request;
    string path = request.Url.AbsolutePath;
    string ad = Path.Combine(ads, Path.GetFileName(path));
    byte[] answer = [];
    if (path == "/line")
    {
        string[] location = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "location.txt"));
        answer = Encoding.UTF8.GetBytes(string.Join("\n", location.Prepend("success").Append(request.RemoteEndPoint.Address.ToString())) + "\n");
    }
    else if (path == "/api/v3/hermes")
    {
        string[] names = Directory.GetFiles(ads).Select(Path.GetFileName).ToArray();
        answer = JsonSerializer.SerializeToUtf8Bytes(names.Length == 0 ? new { message = "no ads to serve" } : (object)new
        {
            message = "success",
            total_images = names.Length,
            images = names.Select(name => new { image = "http://" + request.UserHostName + "/ads/" + name }),
        });
    }
    else if (path == "/api/v3/oracle" || path == "/api/v3/apollon")
    {
        var form = HttpUtility.ParseQueryString(new StreamReader(request.InputStream).ReadToEnd());
        Console.WriteLine(Path.GetFileName(path) + ": " + string.Join("; ", form.AllKeys.Select(key => key + "=" + form[key])));
        answer = Encoding.UTF8.GetBytes("{\"message\":\"success\"}");
    }
    else if (path.StartsWith("/ads/") && File.Exists(ad))
    {
        answer = File.ReadAllBytes(ad);
    }
    else
    {
        context.Response.StatusCode = 404;
    }
    context.Response.OutputStream.Write(answer);
    context.Response.Close();
}
