// Stands in for the game's statistics server: listens on loopback at the address that
// StatisticsUploader.serverUrl names by default (or the one given as its argument), prints one line
// for each round posted to it, with all its fields, and answers OK.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;

public static class StatisticsServer {
    public static void Main(string[] args) {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(args.Length > 0 ? args[0] : "http://localhost:5080/statistics/");
        listener.Start();
        Console.WriteLine("Listening at " + listener.Prefixes.First());
        while (true) {
            HttpListenerContext context = listener.GetContext();
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            var fields = HttpUtility.ParseQueryString(body);
            Console.WriteLine("round: " + string.Join(" ", fields.AllKeys.Select(key => key + "=" + fields[key])));
            byte[] answer = Encoding.UTF8.GetBytes("OK");
            context.Response.OutputStream.Write(answer);
            context.Response.Close();
        }
    }
}
