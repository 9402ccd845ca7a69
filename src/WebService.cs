using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using UnityEngine;
using ICSharpCode.SharpZipLib.GZip;

/// <summary>
/// Serves bundled resources first, then registered handlers, one request at a time. Every payload
/// is gzip-compressed before it is sent.
/// </summary>
public class WebService : MonoBehaviour 
{
	// This is the url on which the web server will be accessible on the local network.
	// The * stands for any network interface. Because of this you don't really want this server to end up live when shipping a game.
	private const string HOST = "http://*:8080/";
	
	// The HttpListener class is an extremely basic web server we use to accept connections from the local network.
	// It serves bundled resources and the responses of the registered request handlers.
	private HttpListener listener = null;
	
	// You can use the response to add additional info to a response. It's used to handle redirects for example
	private HttpListenerResponse response = null;
	
	// Request handlers can be registered with this class through the AddHandler method. This is a dictionary containing all the handlers mapped on the requests.
	private Dictionary<string, RequestHandlerDelegate> requestHandlers = new Dictionary<string, RequestHandlerDelegate>();
	
	//This is a helper class taking care of resources (css, js, images) in the app bundle.
	private WebResourceLoader resourceLoader = null;
	
	void Awake() 
	{
		//Setup the resource loader.
		resourceLoader = gameObject.AddComponent<WebResourceLoader>();
		
		//Start the main loop to listen and process requests.
		StartCoroutine(ListenAndProcess());
	}

	//Stop listening when the object goes, so the port is free for the next web server.
	void OnDestroy()
	{
		if (listener != null)
			listener.Stop();
	}
	
	/// <summary>
	/// Keys are lowercased, so "My/App" and "my/app" collide. The first registration wins and later
	/// ones are logged and dropped. Incoming URLs are trimmed of '/', so a key with a leading or
	/// trailing slash never matches.
	/// </summary>
	public void AddHandler(string request, RequestHandlerDelegate handler) 
	{
		//Lowercase the whole request, our implementation doesn't care about casing.
		request = request.ToLower();
		
		//If the handler dictionary already contains this request, fire a warning and ignore the handler we are trying to register.
		if (requestHandlers.ContainsKey(request))
		{
			Debug.LogError(string.Format("There is a handler already registered for request '{0}'", request));
			return;
		}
		
		//Add the handler to the dictionary.
		requestHandlers[request] = handler;
	}
	
	//Main loop to accept connections and give them to the correct handlers.
	//This is a coroutine so we can keep the Unity editor responsive.
	private System.Collections.IEnumerator ListenAndProcess()
	{
		bool success = false;
		bool handled = false;

		//Restart the web server if unexpected errors occur.
		success = RestartOnException(() =>
        {
			// A new listener is created on each pass because the restart path stops the previous
			// one.
			listener = new HttpListener();
			listener.Prefixes.Add(HOST);
            listener.Start();
		});

		if (!success) 
			yield break;
		
		//Listen for new connections and handle all HTTP request.
		//Note that only 1 request is being processed at the same time!
		Debug.Log("Web server listening on " + HOST);
		while (true)
		{
			//Use a normal asynchronous call here to wait for a request
			//so we don't freeze the editor.
			System.IAsyncResult result = null;

			success = RestartOnException(() =>
             {
				result = listener.BeginGetContext(null, null);
			 });

			if (!success) 
				yield break;

			//wait until we receive a request
			while (!result.IsCompleted)
				yield return null;
			
			//Handle the received information (request method, headers and url params)
			//We need to maintain a reference to the response object because other sources
			//(like AppLink) may need to add information to it (headers and redirects for example)
			HttpListenerContext context = null;

			success = RestartOnException(() =>
            {
				context = listener.EndGetContext(result);
            });

			if (!success) 
				yield break;

			// Kept in the field so RestartOnException can close it if a later step throws.
			HttpListenerRequest request = context.Request;
			response = context.Response;
			
			//This is the final and complete absolute URL.
			//For example for a request that is the url http://localhost:8080/my/app => requestUrl will be 'my/app'
			string requestUrl = context.Request.Url.AbsolutePath.Trim('/').ToLower();
			
			//This will store a request handler later on if we found one
			RequestHandlerDelegate handler = null;
			
			//When building code that executes in a certain order we recommend to encode your state machine variables in flags.
			//If you don't you will surely miss an edge case. Trust us, you will miss it.
			
			//This designates whether we actually found something to handle this request.
			//In every code path this will update to true.
			handled = false;
			
			//This is the payload that will be HTTP encoded and included in the response to the client.
			//When building your own web server part that's what you need to initialize, null payloads are not included.
			//In this example code flow we have 3 options how to fill the payload, each will be described below.
			byte[] payload = null;

			// Resources are checked before handlers, so a handler registered under a bundled
			// resource path is never reached.
			byte[] resource = resourceLoader.Load(requestUrl);

			if (resource != null) 
			{
				payload = resource;
				handled = true;
			} 
			else if (requestHandlers.TryGetValue(requestUrl, out handler)) 
			{
				//A handler for this request is found, call it.
				
				//Since we don't have a response from the handler yet we can't define the payload yet.
				//The handler sets handled to true through the callback once it has responded.
				RequestHandlerResponse handlerResponse = null;

				//Feed the handler with the url parameters
				Dictionary<string, string> parameters = new Dictionary<string, string>();
				// A parameter without a name has a null key and is skipped.
				for (int i = 0; i < request.QueryString.Count; i++) {
					if (request.QueryString.GetKey (i) == null)
						continue;
					parameters.Add(request.QueryString.GetKey (i), request.QueryString.Get (i));
				}

				// An exception the handler throws synchronously becomes the error payload. Setting
				// handled ends the wait below. If the handler never calls onResponse, that wait
				// never ends and no further request is served.
				try
				{
					//This is an asynchronous (!) call to the handler.
					//Since the handler can get lags or be network-bound we don't want to freeze the game UI while working on it.
					//Because of this there is no direct link from the response to the payload below, because the response isn't known yet!
					//Instead we use a closure to where the result is given and stored in our handlerResponse variable.
					handler(parameters, resp => { handled = true; handlerResponse = resp; });
				}
				catch(Exception e)
				{
					Debug.LogWarning(e);
					payload = GetBytes("ERROR: Exception thrown:" + e);
					handled = true;
				}
				
				//Wait for the handler to finish before continuing the flow.
				//We still have lots of time because this is an asynchronous operation.
				while (!handled)
					yield return null;
				
				//Interpret the handler responses from within our closure.
				//The handler can return stuff (a full or partial HTML page) or it can perform a redirect.
				if (handlerResponse != null)
				{
					// ResponseData takes priority over RedirectUrl. If both are null, payload
					// stays null and the response is closed with no body.
					if (handlerResponse.ResponseData != null)
						payload = GetBytes(handlerResponse.ResponseData);
					else if (handlerResponse.RedirectUrl != null)
						response.Redirect(handlerResponse.RedirectUrl);
				}
			}

			// This is reached only when no resource matched and no handler was registered for the
			// path.
			if (!handled)
				payload = GetBytes("ERROR: Unknown request");
			
			//If we have a payload then send it.
			if (payload != null)
			{
				//Compressed the payload that we want to send
				byte[] compressedPayload = null;
				using (var outStream = new MemoryStream())
				{
					using (var gzipStream = new GZipOutputStream(outStream))
					{
						gzipStream.Write(payload, 0, payload.Length);
						gzipStream.Flush();
					}
					
					// This is read after the gzip stream has been disposed, so the gzip footer is
					// included. MemoryStream.ToArray still works on a closed stream.
					compressedPayload = outStream.ToArray();
				}

				//Write the payload to the response.
				//We use an asynchronous method here only because the editor doesn't like us doing blocking calls.
				System.IAsyncResult writeTask = null;

				// Headers go out with the first body bytes, so this must come before BeginWrite.
				response.AddHeader("Content-Encoding", "gzip");
				success = RestartOnException(() =>
				{
					writeTask = response.OutputStream.BeginWrite(compressedPayload, 0, compressedPayload.Length, null, null);
                });

				if (!success) 
					yield break;

				//Wait for the write to finish before continuing.
				while (!writeTask.IsCompleted)
					yield return null;
				
				//A lot of HTTP clients need this call.
				//We already waited for write to finish.
				success = RestartOnException(() =>
                {
					response.OutputStream.EndWrite(writeTask);
                });

				if (!success) 
					yield break;
			}
			
			//Cleanup the response
			response.Close();
		}
	}

	/// <summary>
	/// Returns false after tearing the server down and scheduling a restart. Callers must stop at
	/// once, as every caller here does with yield break.
	/// </summary>
	private bool RestartOnException(Action action)
	{
		bool success = false;
		try
		{
			action();

			success = true;
		}
		catch(Exception e)
		{
			//Clean up the current server and start listening again.
			
			Debug.LogWarning(string.Format("An error occurred in the web server. Restarting... ({0})", e));
			if (response != null) 
			{
				response.Close();
				response = null;
			}
			
			if (listener != null) 
				listener.Stop();
			
			// Stopping comes before StartCoroutine, so the restart coroutine is not stopped along
			// with the current loop.
			StopAllCoroutines();
			StartCoroutine(RestartNextFrame());
		}

		return success;
	}

	//Starts the main loop again one frame later, so a failing restart doesn't recurse.
	private System.Collections.IEnumerator RestartNextFrame()
	{
		// The one-frame delay means a failing restart does not recurse within the same frame.
		yield return null;
		StartCoroutine(ListenAndProcess());
	}
	
	//Helper method to quickly create a byte array out of a text string.
	private byte[] GetBytes(string str) 
	{
		// Characters outside ASCII are encoded as '?'.
		return Encoding.ASCII.GetBytes(str);
	}

	/// <summary>
	/// Handlers set either ResponseData or RedirectUrl. ResponseData is used if both are set.
	/// </summary>
	public class RequestHandlerResponse
	{
		public string ResponseData;
		public string RedirectUrl;
	}
	
	/// Asynchronous delegate used when a request handler is called.
	/// Call onResponse when all work is done.
	/// Optionally pass a result or a redirect in the response.
	public delegate void RequestHandlerDelegate(Dictionary<string, string> parameters, Action<RequestHandlerResponse> onResponse);
}
