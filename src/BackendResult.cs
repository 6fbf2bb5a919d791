/*
 * Holds a backend reply's success flag, HTTP status and body or error text.
 */
using System.Net;

public class BackendResult{
	public BackendResult(){}

	public bool Success {get; set;}
	public HttpStatusCode StatusCode {get; set;}
	public string Body {get; set;}
}
