/*
 * Drives BattleValidator.Run through three modes: file mode with its console output captured, an
 * HTTP mode on a background thread probed with real requests, and a TCP server reached over
 * loopback. The helpers find free loopback ports, capture stdout, send GET or POST requests that
 * return the status even for error codes, and start and stop the HTTP mode. Each HTTP test ends
 * with StopHttp, which posts /shutdown and waits for the thread to exit. The -t, -w and -a options
 * are passed as given.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using com.torvinex.wolf.validator;
using raksha;
using Xunit;

public class ValidatorTests
{
    // The build copies src/Data beside the tests.
    static string Data(string name)
    {
        return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);
    }

    static int FreePort()
    {
        // Binding to port 0 lets the OS pick a free port; stopping the listener releases it for
        // the server to bind.
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    static string RunCaptured(params string[] args)
    {
        // Console.Out is swapped for a StringWriter and restored in finally even if Run throws, so
        // later output goes back to the console.
        var old = Console.Out;
        var sw = new StringWriter();
        Console.SetOut(sw);
        try
        {
            BattleValidator.Run(args);
        }
        finally
        {
            Console.SetOut(old);
        }
        return sw.ToString();
    }

    static HttpStatusCode Http(string url, string body, out string text)
    {
        var req = (HttpWebRequest)WebRequest.Create(url);
        req.Timeout = 30000;
        // A body makes the request a POST; a null body leaves it a GET.
        if (body != null)
        {
            req.Method = "POST";
            var bytes = Encoding.UTF8.GetBytes(body);
            using (var s = req.GetRequestStream()) s.Write(bytes, 0, bytes.Length);
        }
        HttpWebResponse resp;
        try
        {
            // GetResponse throws on error statuses; the filter catches only exceptions that carry
            // a response, so callers see 404, 429, 502 or 508 as codes while connection failures
            // still throw.
            resp = (HttpWebResponse)req.GetResponse();
        }
        catch (WebException e) when (e.Response != null)
        {
            resp = (HttpWebResponse)e.Response;
        }
        using (resp)
        using (var r = new StreamReader(resp.GetResponseStream()))
        {
            text = r.ReadToEnd();
            return resp.StatusCode;
        }
    }

    /// <summary>Starts the http mode on a loopback port; returns its prefix. Stop it with /shutdown.</summary>
    static string StartHttp(out Thread thread, params string[] options)
    {
        // Port 0 is never used here; FreePort's pick makes the prefix, and the mode name and
        // prefix follow the caller's options.
        string prefix = "http://127.0.0.1:" + FreePort() + "/";
        var args = new System.Collections.Generic.List<string>(options) { "-c", Data("gameconfig.bytes"), "http", prefix };
        // A background thread, so a server that never stops cannot keep the test process alive.
        thread = new Thread(() => BattleValidator.Run(args.ToArray())) { IsBackground = true };
        thread.Start();
        string text;
        // Polls status.json up to 100 times, 100 ms apart (about 10 s), ignoring connection errors
        // until the listener is up. The prefix is returned even if no poll succeeds.
        for (int i = 0; i < 100; i++)
        {
            try
            {
                if (Http(prefix + "status.json", null, out text) == HttpStatusCode.OK) break;
            }
            catch (WebException) { }
            Thread.Sleep(100);
        }
        return prefix;
    }

    static void StopHttp(string prefix, Thread thread)
    {
        string text;
        Http(prefix + "shutdown", null, out text);
        // Run must return within 10 s of /shutdown.
        Assert.True(thread.Join(10000));
    }

    [Fact]
    public void FileModePrintsTheInAndSimTable()
    {
        string output = RunCaptured("-c", Data("gameconfig.bytes"), "file", Data("sample-replay.bytes"));

        Assert.Contains("Result     \tIn\tSim", output);
        // The sample's recorded result is the one the simulation gives, so each row agrees.
        foreach (var row in new[] { "attackerWon", "castleDestr", "destruction" })
        {
            // Each row starts with its name and a tab; '\r' is trimmed in case lines end in CRLF.
            string line = Array.Find(output.Split('\n'), l => l.StartsWith(row + "\t")).TrimEnd('\r');
            string[] cells = line.Split('\t');
            // Column 1 is the recorded value (In) and column 2 the simulated one (Sim).
            Assert.Equal(cells[1], cells[2]);
        }
    }

    [Fact]
    public void HttpServesStatusValidationAndNotFound()
    {
        Thread thread;
        string prefix = StartHttp(out thread, "-t", "8", "-w", "100", "-a", "20000");
        string text;

        Assert.Equal(HttpStatusCode.OK, Http(prefix + "status.json", null, out text));
        Assert.Contains("\"appVersion\"", text);

        Assert.Equal(HttpStatusCode.NotFound, Http(prefix + "nothing-here", null, out text));

        // Posts the sample request body.
        Assert.Equal(HttpStatusCode.OK, Http(prefix + "validate.json", File.ReadAllText(Data("sample-request.json")), out text));
        Assert.Contains("\"battleResult\"", text);

        StopHttp(prefix, thread);
    }

    [Fact]
    public void HttpAnswers508PastTheAbortTimeoutAnd429WhenNoExecutorIsFree()
    {
        // A config server on loopback that answers too late, so the validation waiting on it is aborted.
        var configServer = new HttpListener();
        string configPrefix = "http://127.0.0.1:" + FreePort() + "/";
        configServer.Prefixes.Add(configPrefix);
        configServer.Start();
        // Accepts one request and waits 3000 ms before answering, longer than the -a value of 1000
        // given below.
        new Thread(() =>
        {
            try
            {
                var ctx = configServer.GetContext();
                Thread.Sleep(3000);
                var bytes = File.ReadAllBytes(Data("gameconfig.bytes"));
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
            catch (Exception) { }
        }) { IsBackground = true }.Start();

        Thread thread;
        // With -t 1 and -w 1, the slow request is expected to take all capacity, so a second one
        // gets 429.
        string prefix = StartHttp(out thread, "-t", "1", "-w", "1", "-a", "1000");
        string json = File.ReadAllText(Data("sample-request.json"));
        // Substring(1) drops the opening brace, so configUrl becomes the first field of the
        // original object.
        string slow = "{\"configUrl\":\"" + configPrefix + "slow-config.bytes\"," + json.Substring(1);

        HttpStatusCode slowCode = 0;
        var slowRequest = new Thread(() => { string t; slowCode = Http(prefix + "validate.json", slow, out t); });
        slowRequest.Start();
        // 300 ms lets the slow request be accepted before the second arrives.
        Thread.Sleep(300);

        string text;
        Assert.Equal((HttpStatusCode)429, Http(prefix + "validate.json", json, out text));
        slowRequest.Join();
        // The slow request ends with 508 once its wait passes the abort timeout.
        Assert.Equal((HttpStatusCode)508, slowCode);

        StopHttp(prefix, thread);
        configServer.Stop();
    }

    [Fact]
    public void HttpAnswers502ForAConfigUrlThatCannotBeLoadedAndServesTheNextRequest()
    {
        Thread thread;
        string prefix = StartHttp(out thread, "-t", "8", "-w", "100", "-a", "5000");
        string json = File.ReadAllText(Data("sample-request.json"));
        // Nothing listens on a port just freed, so the config download fails.
        string unreachable = "{\"configUrl\":\"http://127.0.0.1:" + FreePort() + "/gameconfig.bytes\"," + json.Substring(1);
        string text;

        Assert.Equal(HttpStatusCode.BadGateway, Http(prefix + "validate.json", unreachable, out text));
        // The server still answers a good request after the 502.
        Assert.Equal(HttpStatusCode.OK, Http(prefix + "validate.json", json, out text));

        StopHttp(prefix, thread);
    }

    [Fact]
    public void TcpServerAnswersAValidatorRequest()
    {
        int port = FreePort();
        // The test thread goes on after this call, so server-local mode returns while the server
        // keeps listening.
        BattleValidator.Run(new[] { "-c", Data("gameconfig.bytes"), "server-local", port.ToString() });

        using (var client = new TcpClient())
        {
            // Retries 100 ms apart; once i reaches 50 the filter no longer matches and the next
            // failure propagates.
            for (int i = 0; !client.Connected; i++)
            {
                try { client.Connect(IPAddress.Loopback, port); }
                catch (SocketException) when (i < 50) { Thread.Sleep(100); }
            }
            var stream = client.GetStream();
            byte[] request = File.ReadAllBytes(Data("sample-validator-request.bytes"));
            stream.Write(request, 0, request.Length);
            // Messages are unframed: the server reads the request to its end, answers and closes the connection.
            client.Client.Shutdown(SocketShutdown.Send);
            var received = new MemoryStream();
            stream.ReadTimeout = 30000;
            // Reads until the server closes the stream, with a 30 s limit on each read, then
            // decodes the reply.
            stream.CopyTo(received);
            var response = ProtoItem.FromBytes<ValidatorResponse>(received.ToArray(), null);
            Assert.NotNull(response.validateBattle.battleResult);
        }
    }
}
