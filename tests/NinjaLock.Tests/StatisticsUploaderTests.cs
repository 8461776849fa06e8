/*
 * Checks that a queued round survives a failed upload and is posted once a server listens. A free
 * loopback port is found, serverUrl points there, and a send runs with nothing listening. Then an
 * HttpListener takes the same port, a second send runs, and the form body it receives must carry
 * every field of the round.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Web;
using NinjaLock.PatternGeneration;
using Xunit;

public class StatisticsUploaderTests {
    /// <summary>
    /// Runs a coroutine to its end on this thread by calling MoveNext until it returns false,
    /// ignoring the values it yields.
    /// </summary>
    private static void Run(IEnumerator coroutine) {
        while (coroutine.MoveNext()) { }
    }

    [Fact]
    public async Task RoundStaysQueuedUntilTheServerTakesIt() {
        // Port 0 makes the system choose a free port, which is read back and released for the
        // HttpListener.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint) probe.LocalEndpoint).Port;
        probe.Stop();
        StatisticsUploader.serverUrl = "http://localhost:" + port + "/statistics";
        Pattern board = BoardRulesTests.Board("SPS PPP PPP");

        StatisticsUploader.AddData(1700000000, 3456, board, new List<int> { 6, 7, 8 }, "device", 2, true, true);
        // Nothing listens yet, so this send cannot deliver and the round must stay queued.
        Run(StatisticsUploader.SendData());

        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://localhost:" + port + "/statistics/");
        listener.Start();
        // GetContext blocks, so the request is accepted on a worker thread while SendData runs on
        // this one.
        Task<string> received = Task.Run(() => {
            HttpListenerContext context = listener.GetContext();
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            context.Response.Close();
            return body;
        });
        Run(StatisticsUploader.SendData());
        // The body is parsed as URL-encoded form fields.
        var fields = HttpUtility.ParseQueryString(await received);
        listener.Stop();

        Assert.Equal("1700000000", fields["timeStamp"]);
        Assert.Equal("3456", fields["timeConsumed"]);
        Assert.Equal(board.GetCode().ToString(), fields["pattern"]);
        Assert.Equal("6,7,8", fields["path"]);
        Assert.Equal("device", fields["device"]);
        Assert.Equal("2", fields["level"]);
        // Booleans arrive in .NET's default text form, "True".
        Assert.Equal("True", fields["won"]);
        Assert.Equal("True", fields["stealth"]);
    }
}
