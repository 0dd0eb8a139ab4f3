// Stand-in for the statistics server that StatisticsHandler sends to (not the real server): it listens on
// 127.0.0.1 at the port set by STATS_PORT (default 8077), answers every GET with 200 and prints the path
// and query of each request.
using System;
using System.Net;
using System.Text;

public static class Program
{
    public static void Main()
    {
        string port = Environment.GetEnvironmentVariable("STATS_PORT") ?? "8077";
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Console.WriteLine("Statistics server stand-in listening on http://127.0.0.1:" + port + "/");
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery);
            byte[] body = Encoding.UTF8.GetBytes("OK");
            context.Response.StatusCode = 200;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }
}
