/*
 * Wraps a Unity WWW request behind IWWW2: the constructor checks the URL, picks the HTTP method
 * and builds headers, and Execute starts the request. With useHeaderFix on, it sends an
 * X-Unity-Response header and treats the reply as a JSON envelope of status, headers and body.
 * That envelope is parsed only inside IsDone, once the request has finished. When it exists, Text,
 * StatusCode and ContentType read from it instead of the raw response, so their results depend on
 * IsDone having been read first.
 */
using System;
using System.Text;
using System.Net;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using JsonFx.Json;

namespace NorneRel
{
    public class WWWData : IWWW2
    {
        /// <summary>
        /// request stays null until Execute succeeds. customError is set when Execute throws or the
        /// envelope cannot be parsed. requestJson stays null until IsDone parses a finished
        /// response.
        /// </summary>
        WWW							request;
        string 						customError;
        Dictionary<string, string> 	headers;
        byte[]						payload;
        Action<IWWW2>				callback;
        RequestJson					requestJson;
        bool						useHeaderFix				= true;

        /// <summary>
        /// Url is stored before validation, so it holds the given string even when FormatException
        /// is thrown. AUTO becomes GET, or POST whenever payload is non-null, even if empty.
        /// DELETE, PUT and UPDATE add an override header carrying the method name, such as PUT.
        /// </summary>
        public WWWData(string url, byte[] payload = null, Hashtable customHeaders = null, IWWW2_HttpMethod httpMethod = IWWW2_HttpMethod.AUTO, string contentType = null)
        {
            headers												= new Dictionary<string, string>();
            Url													= url;

            Uri uri;

	        if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
	        {
	            throw new FormatException("Invalid URL format");
	        }

	        if(httpMethod == IWWW2_HttpMethod.AUTO)
	        {
	            httpMethod										= IWWW2_HttpMethod.GET;

	            if(payload != null)
	            {
	                httpMethod									= IWWW2_HttpMethod.POST;
	            }
	        }else if(httpMethod == IWWW2_HttpMethod.DELETE || httpMethod == IWWW2_HttpMethod.PUT || httpMethod == IWWW2_HttpMethod.UPDATE)
	        {
	            headers.Add("X-HTTP-Method-Override", httpMethod.ToString());
	        }

			this.payload 										= payload;
            HTTPMethod											= httpMethod.ToString();

            // Headers are added with Dictionary.Add, so a custom Content-Type alongside
            // contentType, or any other repeated key, throws ArgumentException.
            if(customHeaders != null)
            {
                foreach(DictionaryEntry h in customHeaders)
                {
                    headers.Add(h.Key.ToString(), h.Value.ToString());
                }
            }

            if(!string.IsNullOrEmpty(contentType))
            {
                headers.Add("Content-Type", contentType);
            }

            if(useHeaderFix)
            {
                headers.Add("X-Unity-Response", "True");
            }
        }

        public WWWData(string url, byte[] payload, IWWW2_HttpMethod httpMethod, string contentType = null)
            : this(url, payload, null, httpMethod, contentType) {}

        // Properties:
        public Dictionary<string, string> Headers
        {
            get
            {
                return headers;
            }
        }

        /// <summary>
        /// The envelope body wins; raw text is returned only when there is no WWW error. Before
        /// Execute, or on error, the result is empty.
        /// </summary>
        public string Text
        {
            get
            {
                if(request != null)
                {
                    if(requestJson != null)
                    {
                        return requestJson.Body;
                    }

                    if(request.error == null && request.text != null)
                    {
                        return request.text;
                    }
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Before Execute succeeds, done means only that customError is set, so a failed Execute
        /// reads as finished. After a failed parse requestJson stays null, so each later read
        /// parses again, and a WWW error is logged on every read.
        /// </summary>
        public bool IsDone
        {
            get
            {
                if(request != null)
                {
                    if(useHeaderFix && request.isDone && requestJson == null)
                    {
                        if(request.error != null)
                        {
                            Debug.LogError("error :" + request.error + " url:" + Url);
                        } else {
                            try
                            {
                                requestJson		    = new RequestJson(request.text);
                            } catch 
                            {
                                customError			= "Cannot parse json";
                            }

                        }
                    }

                    return request.isDone;
                }

                return customError != null;
            }
        }

        /// <summary>
        /// A WWW error takes precedence over customError.
        /// </summary>
        public string Error
        {
            get
            {
                if((request != null) && (request.error != null))
                {
                    return request.error;
                }

                if(customError != null)
                {
                    return customError;
                }

                return null;
            }
        }

        /// <summary>
        /// The envelope status wins but is reached only when response headers are present.
        /// Otherwise a header such as "HTTP/1.1 200 OK" is split on spaces and its second token
        /// parsed, giving 200. A missing header gives NotFound and an unparsable one gives
        /// BadRequest.
        /// </summary>
        public HttpStatusCode StatusCode
        {
            get
            {
		        if(request != null && request.responseHeaders != null)
		        {                
                    string status 						= string.Empty;

                    if(requestJson != null)
                    {
                        return (HttpStatusCode) requestJson.Status;
                    }

                    if(request.responseHeaders.ContainsKey("STATUS"))
                    {
                        status 							= request.responseHeaders["STATUS"];
                    }
                    else if (request.responseHeaders.ContainsKey("X-ANDROID-RESPONSE-SOURCE"))
                    {
                        status 							= request.responseHeaders["X-ANDROID-RESPONSE-SOURCE"];
                    } else 
                    {
                        return HttpStatusCode.NotFound;
                    }

                    var values							= status.Split(' ');

                    try
                    {
                        return (HttpStatusCode)int.Parse(values[1]);
                    } catch(Exception e)
                    {
                        Debug.LogError(e.ToString());
                        return HttpStatusCode.BadRequest;
                    }
                }

                return HttpStatusCode.NotFound;
            }
        }

        /// <summary>
        /// Marked obsolete as an error, so any use fails to compile; the getter throws regardless.
        /// </summary>
        [Obsolete("X-Error-Code no longer supported", true)]
        public int XErrorCode
        {
            get{
                throw new System.NotSupportedException("X-Error-Code no longer supported in Services");
                }
        }

        public string HTTPMethod { get; set; }

        public string Url { get; set; }

        /// <summary>
        /// The envelope lookup matches "Content-Type" exactly, while raw response headers are
        /// matched ignoring case.
        /// </summary>
        public string ContentType
        {
            get
            {
                if(request != null)
                {
                    if(requestJson != null)
                    {
                        return requestJson.Headers.ContainsKey("Content-Type") ? requestJson.Headers["Content-Type"] : string.Empty;
                    }

                    if(request.responseHeaders != null)
                    {
                        foreach(var h in request.responseHeaders)
                        {
                            if(string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                            {
                                return h.Value;
                            }
                        }
                    }
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Constructing WWW starts the request. A thrown exception is kept as customError, so
        /// IsDone reports true and Error returns the message.
        /// </summary>
        public void Execute(Action<IWWW2> callback = null)
        {
            try
            {
                request								= new WWW(Url, payload, headers);
            } catch(Exception e)
            {
                Debug.LogError("Unable to execute WWW request : " + e.ToString());
                customError							= e.Message;
            }
        }

        void markDoneAndRaiseCallBack()
        {
        }


        /// <summary>
        /// Expects status, headers and body keys. A missing key or a header value that is not a
        /// string throws, which IsDone turns into "Cannot parse json". The body is re-encoded to
        /// JSON text, so Text returns JSON even when the body is an object.
        /// </summary>
        private class RequestJson {
            public RequestJson(string json)
            {
                var reader 						= new JsonReader(json);
                var data                        = reader.Deserialize<Dictionary<string, object>>();

                Status                          = (int)data["status"];

                var headers_tmp                 = (IDictionary<string, object>)data["headers"];

                Headers                         = new Dictionary<string, string>();

                foreach (var kvp in headers_tmp)
                {
                    Headers.Add(kvp.Key, (string)kvp.Value);
                }

		        var strBuilder					= new StringBuilder();
		        var writer						= new JsonWriter(strBuilder);

		        writer.Write(data["body"]);

                Body                            = strBuilder.ToString();
            }


            public int Status
            {
                get;
                private set;
            }

            public IDictionary<string, string> Headers
            {
                get;
                private set;
            }

            public string Body
            {
                get;
                private set;
            }
        }

    }
}
