using System;
using System.IO;
using System.Net;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// WWW for http IO. Uses HttpWebRequest to feature security protocols
/// like SSL and TLS
/// </summary>
public class WWW2 : IWWW2
{
	HttpWebRequest request;
	byte[] payload;
	Action<IWWW2> callback;
	int timeout = System.Threading.Timeout.Infinite;
	
	/// <summary>
	/// Initializes a new instance of WWW for get operations
	/// </summary>
	/// <param name="url">URL.</param>
	public WWW2 (string url, int timeout):this(url, null, null, IWWW2_HttpMethod.AUTO, null)
	{
		if(request != null) request.Timeout = timeout;
		this.timeout = timeout;
	}
	
	/// <summary>
	/// Initializes a new instance of WWW for get operations
	/// </summary>
	/// <param name="url">URL.</param>
	/// <param name="customHeaders">Custom headers.</param>
	/// <param name="httpMethod">HTTP method.</param>
	/// <param name="contentType">Content type.</param>
	public WWW2 (string url, byte[] payload = null, Hashtable customHeaders = null, IWWW2_HttpMethod httpMethod = IWWW2_HttpMethod.AUTO, string contentType = null)
	{
		Uri parseUrl;
		
		if(!Uri.TryCreate(url, UriKind.Absolute, out parseUrl)) throw new FormatException("Invalid URL format");
		
		if(httpMethod == IWWW2_HttpMethod.AUTO)
		{
			httpMethod = IWWW2_HttpMethod.GET;
			if(payload != null) httpMethod = IWWW2_HttpMethod.POST;
		}
		
		request = (HttpWebRequest)HttpWebRequest.Create(parseUrl);
		
		request.ServicePoint.Expect100Continue = false;
		request.Method = httpMethod.ToString();
		request.ContentType = contentType;
		
		if(customHeaders != null) 
		{
			foreach (DictionaryEntry entry in customHeaders) 
			{
				request.Headers.Add(entry.Key.ToString(), entry.Value.ToString());
			}
		}
		
		if(payload != null) request.ContentLength = payload.Length;
		
		Headers = readHeaders(request.Headers);
		this.payload = payload;
		
		IsDone = false;
		Text = string.Empty;
	}
	
	/// <summary>
	/// Initializes a new instance of WWW for POST operations. Accepts payload as byte[]
	/// </summary>
	/// <param name="url">URL.</param>
	/// <param name="payload">Payload.</param>
	/// <param name="httpMethod">HTTP method.</param>
	/// <param name="contentType">Content type.</param>
	public WWW2 (string url, byte[] payload, IWWW2_HttpMethod httpMethod, string contentType = null):this(url, payload, null, httpMethod, contentType)
	{}
	
	/// <summary>
	/// Gets the headers.
	/// </summary>
	/// <value>The headers.</value>
	public Dictionary<string, string> Headers {get; private set;}
	
	/// <summary>
	/// Gets the text.
	/// </summary>
	/// <value>The text.</value>
	public string Text { get; private set; }

	/// <summary>
	/// Gets a value indicating whether this request is done.
	/// </summary>
	/// <value><c>true</c> if this request's done; otherwise, <c>false</c>.</value>
	public bool IsDone {get; private set;}
	
	/// <summary>
	/// Gets the error.
	/// </summary>
	/// <value>The error.</value>
	public string Error {get; private set;}
	
	/// <summary>
	/// Gets the status code.
	/// </summary>
	/// <value>The status code.</value>
	public HttpStatusCode StatusCode { get; private set; }
	
	/// <summary>
	/// Gets the X error code.
	/// </summary>
	/// <value>The X error code.</value>
	public int XErrorCode {get; private set;}
	
	/// <summary>
	/// Gets the HTTP method.
	/// </summary>
	/// <value>The HTTP method.</value>
	public string HTTPMethod 
	{
		get
		{
			if(request != null)
			{
				return request.Method;
			}
			
			return string.Empty;
		}
	}
	
	/// <summary>
	/// Gets the URL.
	/// </summary>
	/// <value>The URL.</value>
	public string Url 
	{
		get
		{
			if(request != null)
			{
				return request.RequestUri.AbsoluteUri;
			}
			
			return string.Empty;
		}
	}
	
	/// <summary>
	/// Gets the type of the request content.
	/// </summary>
	/// <value>The type of the request content.</value>
	public string ContentType 
	{
		get
		{
			if(request != null)
			{
				return request.ContentType;
			}
			
			return string.Empty;
		}
	}
	
	/// <summary>
	/// Execute the specified request
	/// </summary>
	/// <param name="callback">Callback.</param>
	public virtual void Execute(Action<IWWW2> callback = null)
	{
		this.callback = callback;
		
		try 
		{
			if(request.ContentLength > 0)
			{
				registerTimeout(request.BeginGetRequestStream(new AsyncCallback(GetRequestStreamCallback), request));
			}
			else
			{
				registerTimeout(request.BeginGetResponse(new AsyncCallback(GetResponseCallback), request));
			}
		}
		catch (Exception exception) 
		{
			Debug.LogError("Execute");
			Error = exception.ToString();
			markDoneAndRaiseCallBack();
		}
	}
	
	/// <summary>
	/// Gets the request stream callback.
	/// </summary>
	/// <param name="asynchronousResult">Asynchronous result.</param>
	private void GetRequestStreamCallback(IAsyncResult asynchronousResult)
	{
		try 
		{
			HttpWebRequest request = (HttpWebRequest)asynchronousResult.AsyncState;
			
			// End the operation
			Stream postStream = request.EndGetRequestStream(asynchronousResult);
			
			// Write to the request stream.
			postStream.Write(payload, 0, payload.Length);
			postStream.Close();
			
			// Start the asynchronous operation to get the response
			registerTimeout(request.BeginGetResponse(new AsyncCallback(GetResponseCallback), request));
		}
		catch (WebException webException) 
		{
			Debug.LogError("GetRequestStreamCallback");
			Error = webException.Message;
			if(webException.Response != null)
			{
				HttpWebResponse response = webException.Response as HttpWebResponse;
				
				StatusCode = response.StatusCode;
				
				string errorCode = response.Headers["X-Error-Code"];
				
				if(errorCode != null) XErrorCode = int.Parse(errorCode);
			}
			
			markDoneAndRaiseCallBack();
		}
		catch (Exception exception)
		{
			Debug.LogError("GetRequestStreamCallback");
			Error = exception.Message;
			markDoneAndRaiseCallBack();
		}
	}

	private void registerTimeout(IAsyncResult result)
	{
		if(timeout == System.Threading.Timeout.Infinite) return;
		System.Threading.ThreadPool.RegisterWaitForSingleObject(result.AsyncWaitHandle, (state, timedOut) => { if(timedOut) ((HttpWebRequest)state).Abort(); }, request, timeout, true);
	}

	private static Dictionary<string, string> readHeaders(WebHeaderCollection headers)
	{
		Dictionary<string, string> result = new Dictionary<string, string>();
		foreach (string key in headers.AllKeys) result[key] = headers[key];
		return result;
	}

	/// <summary>
	/// Gets the response callback.
	/// </summary>
	/// <param name="asynchronousResult">Asynchronous result.</param>
	private void GetResponseCallback(IAsyncResult asynchronousResult) 
	{
		HttpWebResponse webResponse = null;
		Stream response = null; 
		StreamReader reader = null;
		
		try 
		{
			HttpWebRequest request = (HttpWebRequest)asynchronousResult.AsyncState;
			
			webResponse = (HttpWebResponse)request.EndGetResponse(asynchronousResult);
			
			response = webResponse.GetResponseStream();
			
			reader = new StreamReader(response);
			
			string data = reader.ReadToEnd();
			
			StatusCode = webResponse.StatusCode;
			Text = data;
		}
		catch (WebException webException) 
		{
			Debug.LogError("GetResponseCallback " + webException.ToString());
			Error = webException.Message;
			if(webException.Response != null)
			{
				HttpWebResponse response2 = webException.Response as HttpWebResponse;
				
				StatusCode = response2.StatusCode;
				
				string errorCode = response2.Headers["X-Error-Code"];
				
				if(errorCode != null) XErrorCode = int.Parse(errorCode);
				
				reader = new StreamReader(response2.GetResponseStream());
				
				string data = reader.ReadToEnd();
				
				Text = data;
			}
		}
		catch (Exception exception)
		{
			Debug.LogError("GetResponseCallback " + exception.ToString());
			Error = exception.Message;
		}
		finally
		{
			if(response != null) response.Close();
			if(reader != null) reader.Close();
			if(webResponse != null) webResponse.Close();
			
			markDoneAndRaiseCallBack();
		}
	}
	
	/// <summary>
	/// Marks the done and raise call back.
	/// </summary>
	private void markDoneAndRaiseCallBack()
	{
		IsDone = true;
		if(callback != null) this.callback(this);
	}
}
