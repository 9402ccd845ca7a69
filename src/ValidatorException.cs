using System;

/// <summary>
/// Alternative to HttpListenerException which doesn't allow you to set the status code without setting the description
/// text too, and there's apparently no way to preset a description text text for each status code.
/// </summary>
public class ValidatorException : Exception
{
	public ValidatorException(int statusCode, string message, Exception innerException)
		: base(message, innerException)
	{
		this.StatusCode = statusCode;
	}

	/// <summary>
	/// ServiceRequest uses this as the HTTP status of the error response. These errors are not
	/// logged to the console.
	/// </summary>
	public int StatusCode { get; private set; }
}
