/*
 * Serves HTTP requests by sending each one to a handler chosen by URL path prefix, with a time
 * limit on each request. The constructor starts the listener. Run starts a pool-thread loop that
 * accepts contexts and hands each one to ServiceRequest on another pool thread, while a watchdog
 * thread aborts that worker if it runs past the timeout. The Wrap methods turn typed functions
 * into handlers that decode a protobuf or JSON body, call the function and encode its result.
 * StatusInfo and SetThreads read and adjust the thread pool limits.
 */
using System;
using System.Net;
using System.Threading;
using raksha;
using System.IO;
using JsonFx.Json;

public class BattleValidatorHttpServer
{
    /// <summary>
    /// Snapshot of the thread pool limits; each new instance reads the current values, so it
    /// reflects the pool at the moment it was built.
    /// </summary>
    public class StatusInfo
    {
        public int minWorkerThreads;
        public int minCompletionPortThreads;
        public int maxWorkerThreads;
        public int maxCompletionPortThreads;
        public string appVersion = "1.28.0.13061";

        public StatusInfo()
        {
            Update();
        }

        internal void Update()
        {
            ThreadPool.GetMinThreads(out minWorkerThreads, out minCompletionPortThreads);
            ThreadPool.GetMaxThreads(out maxWorkerThreads, out maxCompletionPortThreads);
        }
    }

    BattleValidator.Options options;

    private readonly HttpListener _listener = new HttpListener();
    /// <summary>
    /// The constructor replaces this empty map with the caller's map; its keys are path prefixes
    /// matched against each request's local path.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<string, Action<HttpListenerContext>> responders = new System.Collections.Generic.Dictionary<string, Action<HttpListenerContext>>();

    public BattleValidatorHttpServer(string prefix, BattleValidator.Options options, System.Collections.Generic.Dictionary<string, Action<HttpListenerContext>> responders)
    {
        if (!HttpListener.IsSupported)
        {
            throw new NotSupportedException("HttpListener is not supported!");
        }

        this.options = options;
        this.responders = responders;
        _listener.Prefixes.Add(prefix.TrimEnd('/') + "/");
        _listener.Start();
    }

    public static Action<HttpListenerContext> WrapProtoResponder<I, O>(Func<I, O> responder)
        where I : ProtoItem
        where O : ProtoItem
    {
        return ctx =>
        {
            I request;
            try
            {

                request = ProtoInput.FromStream<I>(ctx.Request.InputStream, null);
            }
            catch (Exception e)
            {
                // Only a failure to parse the body gives 400; exceptions thrown by the responder
                // itself reach ServiceRequest and give 500.
                WriteError(ctx, e, 400, true);
                return;
            }
            O response = responder(request);
            ctx.Response.ContentType = "application/octet-stream";
            ctx.Response.StatusCode = 200;
            response.ToStream(ctx.Response.OutputStream, 128);
        };
    }

    /// <summary>
    /// Writes the machine name and the message as the body, and disposing the writer also closes
    /// the output stream. fullStack only decides whether the full exception is logged to stderr.
    /// Failures while writing the response are logged, not rethrown.
    /// </summary>
    static void WriteError(HttpListenerContext ctx, Exception e, int statusCode, bool fullStack)
    {
        try
        {
            ctx.Response.StatusCode = statusCode;
            ctx.Response.ContentType = "text/plain";
            using (var sw = new StreamWriter(ctx.Response.OutputStream))
            {
                sw.WriteLine("MachineName: " + Environment.MachineName);
                sw.WriteLine(e.Message);
            }
            if (fullStack)
            {
                Console.Error.WriteLine("Error serving request (" + statusCode + "):\n" + e);
            }
        }
        catch (Exception e2)
        {
            Console.Error.WriteLine("Error writing error:\n" + e2 + "\nOriginally:\n" + e);
        }
    }

    public static Action<HttpListenerContext> WrapJsonResponder<I, O>(Func<I, O> responder)
    {
        return ctx =>
        {
            I request;
            try
            {
                var jr = new JsonReader(ctx.Request.InputStream);
                request = jr.Deserialize<I>();
            }
            catch (Exception e)
            {
                WriteError(ctx, e, 400, true);
                return;
            }
            O response = responder(request);
            ctx.Response.ContentType = "application/json";
            ctx.Response.StatusCode = 200;
            using (var jw = new JsonWriter(ctx.Response.OutputStream))
            {
                jw.Write(response);
            }
        };
    }

    public static Action<HttpListenerContext> WrapJsonResponder<O>(Func<O> responder)
    {
        return ctx =>
        {
            using (var jw = new JsonWriter(ctx.Response.OutputStream))
            {
                ctx.Response.StatusCode = 200;
                jw.Write(responder());
            }
        };
    }

    public void Run()
    {
        int minConcurrent = options.maxConcurrent; // to prevent thread thrashing/starving
        // With maxConcurrent 8, the pool keeps at least 8 worker and 16 completion-port threads
        // and allows at most 32 and 40.
        ThreadPool.SetMinThreads(minConcurrent, minConcurrent * 2);
        ThreadPool.SetMaxThreads(minConcurrent * 4, minConcurrent * 5);

        ThreadPool.QueueUserWorkItem(o =>
        {
            BattleValidator.SystemLog("Webserver running...");
            try
            {
                while (_listener.IsListening)
                {
                    // Blocks until a request arrives; after Stop this throws, the catch below logs
                    // it, and the loop ends.
                    var ctx = _listener.GetContext();

                    ManualResetEvent finishedFlag = new ManualResetEvent(false);
                    Thread workerThread = null;
                    ThreadPool.QueueUserWorkItem(c =>
                    {
                        workerThread = Thread.CurrentThread;
                        ServiceRequest(c as HttpListenerContext);
                        finishedFlag.Set();
                    }, ctx);

                    // A separate thread per request waits up to the timeout for finishedFlag; if
                    // the flag is not set in time, it aborts the worker, which ServiceRequest
                    // turns into a 508 response.
                    new Thread(() =>
                    {
                        if (!finishedFlag.WaitOne(options.validateBattleTimeoutMilliseconds))
                        {
                            if(workerThread != null && workerThread.IsAlive)
                            {
                                workerThread.Abort();
                            }
                        }
                    }).Start();
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Error starting up: " + e);
            }

            BattleValidator.SystemLog("Webserver finishing");
        });
    }

    private void ServiceRequest(HttpListenerContext ctx)
    {
        try
        {
            var anyValid = false;
            foreach (var responder in responders)
            {
                // The first entry whose key begins the path handles the request and the search
                // stops; if no entry matches, the request gets a 404.
                if (ctx.Request.Url.LocalPath.StartsWith(responder.Key))
                {
                    anyValid = true;
                    responder.Value(ctx);
                    break;
                }
            }
            if (!anyValid)
				throw new ValidatorException(404, "No valid prefix found for " + ctx.Request.Url.LocalPath, null);
        }		
		catch (ValidatorException e)
        {
            WriteError(ctx, e, e.StatusCode, false);
        }
        catch (ThreadAbortException e)
        {
            // Reached when the watchdog in Run aborts this thread after the timeout.
            WriteError(ctx, e, 508, true);
        }
        catch (Exception e)
        {
            WriteError(ctx, e, 500, true);
        }
        finally
        {
            // WriteError's writer or a JSON writer may already have closed the stream, so errors
            // from closing it again are ignored.
            try
            {
                ctx.Response.OutputStream.Close();
            }
            catch { }
        }
    }

    public static StatusInfo GetStatusInfo()
    {
        return new StatusInfo();
    }

    /// <summary>
    /// Applies all four limits and returns a fresh snapshot, so the caller sees the values the pool
    /// actually holds if any were rejected.
    /// </summary>
    public static StatusInfo SetThreads(StatusInfo statusInfo)
    {
        ThreadPool.SetMinThreads(statusInfo.minWorkerThreads, statusInfo.minCompletionPortThreads);
        ThreadPool.SetMaxThreads(statusInfo.maxWorkerThreads, statusInfo.maxCompletionPortThreads);
        return new StatusInfo();
    }

    public void Stop()
    {
        _listener.Stop();
        _listener.Close();
    }
}
