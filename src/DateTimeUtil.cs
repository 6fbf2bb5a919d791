/*
 * Keeps a current calendar date, preferring the Date response header from a web server over the
 * device clock. A lazily created instance that survives scene loads runs GetDate, which starts
 * GetDateRoutine as a coroutine. The routine polls the request, retries by calling GetDate again,
 * and finally stores the date text in serverDate and reports (status, date) to the caller's
 * callback. ServerDate, NeedsRefresh and Synced read that shared state, and each acts as if the
 * server were reached when AllowServerChecks is false.
 */
using UnityEngine;
using System;
using System.Collections;

public class DateTimeUtil:MonoBehaviour {
    
    #region GETTERS AND SETTERS
        public enum TimeStandard { UTCServer=0, Local=1}

        /// <summary>
        /// Matches the HTTP Date header once CleanDateTimeString has removed the trailing GMT;
        /// ConvertToDate later drops the time part.
        /// </summary>
        const string responseHeaderDateFormat = "ddd, dd MMM yyyy HH:mm:ss";
        // GAME_SERVER_URL (e.g. http://127.0.0.1:5000) reads the time from that server.
        static readonly string gameServer = System.Environment.GetEnvironmentVariable("GAME_SERVER_URL");
        /// <summary>
        /// Without GAME_SERVER_URL set, the request goes to a fixed public web page, which is used
        /// only for its response headers.
        /// </summary>
        static readonly string timeServerURL = string.IsNullOrEmpty(gameServer) ? "http://www.google.com" : gameServer;
        const string dateFormat = "dd/MM/yyyy";
        const string WEB_SERVICE_SUCCESS = "success";

        /// <summary>
        /// Counts retries after the first attempt, so a failing server is tried four times in all
        /// before local time is used.
        /// </summary>
        int retryLimit = 3; // The maximum number of retries before reverting to local time;
        /// <summary>
        /// Compared against summed Time.deltaTime, so it is measured in scaled game time.
        /// </summary>
        int retrievalTimeout = 10; // The maximum number of seconds to wait before cutting off web connection data
        /// <summary>
        /// Holds the last date text written by GetDateRoutine, in that call's returnDateFormat; it
        /// stays empty until the first routine completes.
        /// </summary>
        string serverDate = string.Empty;

        // To prevent DateTime from becoming obsolete, refresh or check the date from the web after 10 minutes. This can be broken down in
        // more seconds
        float refreshTrigger = 600;  

        #region INSTANCE CACHING
            static DateTimeUtil inst;
            /// <summary>
            /// The first access creates one GameObject that survives scene loads; OnDestroy clears
            /// inst, so the next access builds a fresh instance with server checks enabled again.
            /// </summary>
            public static DateTimeUtil Inst {
                get {
                    if (inst == null) {
                        GameObject container = new GameObject("DateTimeUtil");
                        inst = container.AddComponent<DateTimeUtil>();
                        DontDestroyOnLoad(container);
                        inst.AllowServerChecks = true;
                    }
                    
                    return inst;
                }
            }
        #endregion


        public bool AllowServerChecks {
            get; set;
        }

        public DateTime ServerDate {
            get {
                if (AllowServerChecks) {
                    // Before any routine has finished, serverDate is empty, so this yields
                    // ConvertToDate's fallback date and logs a warning.
                    return ConvertToDate(serverDate, dateFormat);
                } else {
                    // With server checks off, the device date is formatted and parsed back, so
                    // both branches return a midnight DateTime.
                    return ConvertToDate(DateTime.Now.Date.ToString(dateFormat), dateFormat);
                }
            }
        }

        // If this returns true, a re-check from the web is recommended
        public bool NeedsRefresh {
            get {
                if (!AllowServerChecks) {
                    return false;
                }

                if (serverDate.Length <= 0) {
                    return true;
                }

                // Reading this property restarts the refresh window whenever it reports true, so a
                // second read straight afterwards returns false.
                if (Time.time - lastRefresh > refreshTrigger) {
                    lastRefresh = Time.time;
                    return true;
                }

                return false;
            }
        }

        int retryCount;
        float lastRefresh;
        bool syncedToServer;
        public bool Synced {
            get {
                if (!AllowServerChecks) {
                    return true;
                }
                return syncedToServer;
            }
        }
    #endregion

    // MONOBEHAVIOUR FUNCTIONS //
    public void Init(Action<string, string> onInit=null) {
        // Runs only while serverDate is still empty, and it works on the shared instance, not on
        // this component.
        if (serverDate.Length <= 0 && inst != null) {
            inst.GetDate(onGetDateCallback: (status, date) => { 
                if (status == WEB_SERVICE_SUCCESS) {
                    Debug.LogWarning("DateTimeUtil.Init | Initialized with date: '" + ServerDate + "'");
                } else {
                    Debug.LogWarning("DateTimeUtil.Init | Couldn't initialize properly. Falling back to system date: '" + ServerDate + "'");
                }

                if (onInit != null) {
                    onInit(status, date);
                }
            });
        }
    }

    void OnDestroy() {
        // Stops the routine by name, matching the string form used to start it.
        StopCoroutine("GetDateRoutine");
        inst = null;
    }

    // STATIC FUNCTIONS //
    public static string CleanDateTimeString(string dateTimeString) {
        string cleanedString = dateTimeString.Replace("GMT", string.Empty).Trim();
        return cleanedString;
    }

    public static bool IsDateWithinRange(string comparedDateString, string fromDateString, string toDateString, string dateFormat = "dd/MM/yyyy") {
        DateTime comparedDate = ConvertToDate(comparedDateString, dateFormat);
        DateTime fromDate = ConvertToDate(fromDateString, dateFormat);
        DateTime toDate = ConvertToDate(toDateString, dateFormat);

        return IsDateWithinRange(comparedDate, fromDate, toDate);
    }

    public static bool IsDateWithinRange(DateTime compareDate, DateTime fromDate, DateTime toDate) {
        // Both ends are inclusive: a date equal to toDate compares as 0, which is not greater than
        // 0, so it counts as within range.
        return DateTime.Compare(compareDate, fromDate) >= 0 && !(DateTime.Compare(compareDate, toDate) > 0);
    }

    public static DateTime ConvertToDate(string dateString, string inputFormat) {
        DateTime convertedDate;
        // Parsing uses the invariant culture, so day and month names do not depend on the device
        // language; .Date drops any time of day.
        if (DateTime.TryParseExact(CleanDateTimeString(dateString), inputFormat, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out convertedDate)) {
            return convertedDate.Date;
        } else {
             Debug.LogWarning("DateTimeUtil.ConvertToDate | Couldn't parse '" + CleanDateTimeString(dateString) + "'. Check the inputFormat: '" + inputFormat + "'");
			// Returns a fixed sentinel date instead of throwing, so callers get an old date rather
			// than an exception.
			return Convert.ToDateTime("1/1/1901").Date;
        }
    }

    // The onGetDateCallback returns (status, date).
    public void GetDate(TimeStandard timeStandard=TimeStandard.UTCServer, string returnDateFormat=dateFormat, Action<string, string> onGetDateCallback=null) {
        if (timeStandard == TimeStandard.UTCServer && AllowServerChecks) {
            // The string form of StartCoroutine passes a single argument, so the three values are
            // packed into an array that GetDateRoutine unpacks in the same order.
            object[] param = new object[] { timeStandard, returnDateFormat, onGetDateCallback };
            StartCoroutine("GetDateRoutine", param);
        } else {
            if (onGetDateCallback != null) {
                // Local requests, and calls made with server checks disabled, finish at once with
                // the device date and a success status.
                onGetDateCallback(WEB_SERVICE_SUCCESS, DateTime.Now.Date.ToString(returnDateFormat));
            }
        }
    }

    public void RefreshDateToday() {
        if (NeedsRefresh) {
            GetDate(onGetDateCallback: null);
        }
    }

    IEnumerator GetDateRoutine(object[] paramList) {
        TimeStandard timeStandard = (TimeStandard)(int)paramList[0];
        string returnDateFormat = (string)paramList[1];
        Action<string, string> onGetDateCallback = (Action<string, string>)paramList[2];

        float timeOutTrigger = 0;
        string status = WEB_SERVICE_SUCCESS;
        string rawDateString = string.Empty;
        string convertDateFormat = responseHeaderDateFormat;
        bool received = false;

        // Gets the date from a URL
        WWW request = new WWW(timeServerURL);
        // Polls once per frame until the download ends or retrievalTimeout seconds have passed.
        while (!request.isDone && timeOutTrigger < retrievalTimeout) {
            timeOutTrigger += Time.deltaTime;
            yield return null;
        }

        if (request.isDone) {
            if (request.error == null || request.error.Length <= 0) {
                // A reply counts as received only when it has a body and headers; the date is
                // taken, and the instance marked synced, only when a DATE header is present.
                if (request.text != null && request.responseHeaders.Count > 0) {
                    received = true;
                    retryCount = 0;
                    if (request.responseHeaders.ContainsKey("DATE")) {
                        lastRefresh = Time.time;
                        syncedToServer = true;
                        rawDateString = request.responseHeaders["DATE"];
                    }
                }
            }
        }

        if (!received) {
            if (retryCount < retryLimit) {
                retryCount++;
                request.Dispose();
                // A retry starts a new routine and ends this one, so the callback fires only from
                // the last attempt.
                GetDate(timeStandard, returnDateFormat, onGetDateCallback);
                yield break;
            } else {
                retryCount = 0;
                // After the last retry, the device date is written in dateFormat and parsed with
                // that same format, and status carries the request error or a message instead of
                // success.
                convertDateFormat = dateFormat;
                rawDateString = DateTime.Now.Date.ToString(convertDateFormat);
                syncedToServer = false;
                status = (request.error != null && request.error.Length > 0) ? request.error : "DateTimeUtil.GetDateRoutine | Something went wrong downloading from '" + timeServerURL + "'";
            }
        }

        request.Dispose();
        // A header holding the weekday, day, month name, year and time parses to that day at
        // midnight, and with the default returnDateFormat it is stored as dd/MM/yyyy.
        serverDate = ConvertToDate(rawDateString, convertDateFormat).ToString(returnDateFormat);

        if (onGetDateCallback != null) {
            onGetDateCallback(status, serverDate);
        }
    }
}
