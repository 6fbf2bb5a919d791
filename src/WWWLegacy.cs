using System;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;
using System.Net;
using System.Text;

/// <summary>
/// Supplementary WWW request for Unity's legacy wwww
/// </summary>
public class WWWLegacy : IWWW2
{
    /// <summary>
    /// Used to unpack request json
    /// </summary>
    private class RequestJson
    {
        public RequestJson(string json)
        {
            var jsonReader = new JsonReader(json);
            var dict = jsonReader.Deserialize<Dictionary<string, object>>();
            Status = (int)dict["status"];

            var rawHeaders = (IDictionary<string, object>)dict["headers"];
            Headers = new Dictionary<string, string>();
            foreach (var entry in rawHeaders)
                Headers.Add(entry.Key, (string)entry.Value);

            var sb = new StringBuilder();
            var write = new JsonWriter(sb);
            write.Write(dict["body"]);
            Body = sb.ToString();
        }
        public int Status { get; private set; }
        public IDictionary<string, string> Headers { get; private set; }
        public string Body { get; private set; }
    }

	UnityEngine.WWW request;
	Dictionary<string, string> headers;
	byte[] payload;
	Action<IWWW2> callback;

    RequestJson requestJson;
    string customError;

    bool useHeaderFix = true;   // workaround for codes higher than 200.
	
	/// <summary>
	/// Initializes a new instance of the <see cref="WWWLegacy"/> class for 
	/// request operation
	/// </summary>
	/// <param name="url">URL.</param>
	/// <param name="payload">Payload.</param>
	/// <param name="customHeaders">Custom headers.</param>
	/// <param name="httpMethod">HTTP method.</param>
	/// <param name="contentType">Content type.</param>
	public WWWLegacy (string url, byte[] payload = null, Hashtable customHeaders = null, IWWW2_HttpMethod httpMethod = IWWW2_HttpMethod.AUTO, string contentType = null)
	{
		this.headers = new Dictionary<string, string>();
		this.Url = url;
		
		Uri parseUrl;
		
		if(!Uri.TryCreate(url, UriKind.Absolute, out parseUrl)) throw new FormatException("Invalid URL format");
		
		if(httpMethod == IWWW2_HttpMethod.AUTO)
		{
			httpMethod = IWWW2_HttpMethod.GET;
			if(payload != null) httpMethod = IWWW2_HttpMethod.POST;
		}
        // PUT, DELETE and UPDATE Methods are not supported for WWW
        else if(httpMethod == IWWW2_HttpMethod.DELETE || httpMethod == IWWW2_HttpMethod.PUT ||
			httpMethod == IWWW2_HttpMethod.UPDATE)
		{
			headers.Add("X-HTTP-Method-Override", httpMethod.ToString());
		}
		
		this.payload = payload;
		this.HTTPMethod = httpMethod.ToString();
		
		if(customHeaders != null) 
		{
			foreach (DictionaryEntry entry in customHeaders) 
			{
				headers.Add(entry.Key.ToString(), entry.Value.ToString());
			}
		}
		
		if(!string.IsNullOrEmpty(contentType)) headers.Add("Content-Type", contentType);
			
		if(useHeaderFix)
			headers.Add("X-Unity-Response","True");
	}
	
	/// <summary>
	/// Initializes a new instance of the <see cref="WWWLegacy"/> class for
	/// POST operations. Accepts payload in byte[] format.
	/// </summary>
	/// <param name="url">URL.</param>
	/// <param name="payload">Payload.</param>
	/// <param name="httpMethod">HTTP method.</param>
	/// <param name="contentType">Content type.</param>
	public WWWLegacy (string url, byte[] payload, IWWW2_HttpMethod httpMethod, string contentType = null):this(url, payload, null, httpMethod, contentType)
	{}
	
	/// <summary>
	/// Gets the headers.
	/// </summary>
	/// <value>The headers.</value>
	public Dictionary<string, string> Headers { get { return headers; } }

	/// <summary>
	/// Gets the text.
	/// </summary>
	/// <value>The text.</value>
	public string Text
	{ 
		get 
		{
			if (request != null) 
			{
                if (requestJson != null)
                    return requestJson.Body;
                if (request.error == null && request.text != null)
                    return request.text;
			}
			
			return string.Empty;
		}
	}
	

	/// <summary>
	/// Gets a value indicating whether this request is done.
	/// </summary>
	/// <value><c>true</c> if this request's done; otherwise, <c>false</c>.</value>
	public bool IsDone
	{
		get
		{
			if (request != null) 
			{
                if (useHeaderFix && request.isDone && requestJson == null)
                {
                    if (request.error != null)
                        Debug.LogError("error :" + request.error + " url:" + Url);
                    else
                    {
                        if (request.text != null)
                            Debug.Log("Done! url :" + Url + " text :" + request.text);
                        try {
                        requestJson = new RequestJson(request.text);
                        }
                        catch {
                            customError = "Cannot parse json";
                        }
                    }
                }
			    return request.isDone;
			}

            return false;
		}
	}
	
	/// <summary>
	/// Gets the error.
	/// </summary>
	/// <value>The error.</value>
	public string Error
	{
		get
		{
			if (request != null && request.error != null) return request.error;

            return customError;
		}
	}

	/// <summary>
	/// Gets the status code.
	/// </summary>
	/// <value>The status code.</value>
	public HttpStatusCode StatusCode
	{
		get
		{
			if (request != null && request.responseHeaders != null) 
			{
				string status = string.Empty;

                if (requestJson != null)
                    return (HttpStatusCode)requestJson.Status;

                if (request.responseHeaders.ContainsKey("STATUS"))
                    status = request.responseHeaders["STATUS"];
                else if(request.responseHeaders.ContainsKey("X-ANDROID-RESPONSE-SOURCE"))
                    status = request.responseHeaders["X-ANDROID-RESPONSE-SOURCE"];
                else
                    return HttpStatusCode.NotFound;

				string[] statusArray = status.Split(' ');
				try
				{
					return (HttpStatusCode)(int.Parse(statusArray[1]));
				}
				catch (Exception ex)
				{
					Debug.LogError(ex.ToString());
					return HttpStatusCode.BadRequest;
				}
			}
			
			return HttpStatusCode.NotFound;
		}
	}
	
	/// <summary>
	/// Gets the X error code.
	/// </summary>
	/// <value>The X error code.</value>
	public int XErrorCode
	{
		get
		{
            if (request != null && request.responseHeaders != null) {
                try {
                    if (requestJson != null)
                    {
                        if (requestJson.Headers.ContainsKey("X-Error-Code"))
                            return Convert.ToInt32(requestJson.Headers["X-Error-Code"]);
                        return -1;
                    }

                    if (request.responseHeaders.ContainsKey("X-Error-Code"))
                        return Convert.ToInt32(request.responseHeaders["X-Error-Code"]);
                    return -1;
                }
                catch(Exception ex) // Invaild Cast
                {
                    DebugEx.Print(Channel.Errors, ex.ToString());
                    return -1;
                }
            }
			return -1;
		}
	}
	
	/// <summary>
	/// Gets the HTTP method.
	/// </summary>
	/// <value>The HTTP method.</value>
	public string HTTPMethod{get; set;}
	
	/// <summary>
	/// Gets the URL.
	/// </summary>
	/// <value>The URL.</value>
	public string Url{get; set;}
	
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
                if (requestJson != null)
                    return requestJson.Headers.ContainsKey("Content-Type") ? requestJson.Headers["Content-Type"] : string.Empty;
				if (request.responseHeaders != null && request.responseHeaders.ContainsKey("Content-Type"))
					return request.responseHeaders["Content-Type"];
				return string.Empty;
            }
			return string.Empty;
		}
	}

	/// <summary>
	/// Execute the specified request
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void Execute(Action<IWWW2> callback = null)
	{
		try
		{
            request = new UnityEngine.WWW(Url, payload, headers);
		}
		catch (Exception exception)
		{
			Debug.LogError("Unable to execute WWW request : " + exception.ToString());
		}
	}
	
	/// <summary>
	/// Executes when the request is completed.
	/// </summary>
	private void markDoneAndRaiseCallBack()
	{
	}
}
