/*
 * One HTTP request. Execute runs it and takes an optional callback that receives an IWWW2. The
 * status code, headers, text, error and error code are read from the request.
 */
using System;
using System.Collections.Generic;
using System.Net;

public interface IWWW2
{
	Dictionary<string, string> Headers { get; }
	string Text { get; }
	bool IsDone { get; }
	string Error { get; }
	int XErrorCode { get; }
	string HTTPMethod { get; }
	string Url { get; }
	string ContentType { get; }
	HttpStatusCode StatusCode { get; }
	void Execute(Action<IWWW2> callback = null);
}
