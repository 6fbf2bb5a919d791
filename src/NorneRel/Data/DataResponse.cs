/*
 * Holds a JSON reply from the data backend, with its payload and revision, and builds it from raw
 * text.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;
using System;

namespace NorneRel.Data
{
    public class DataResponse
    {
        public DataResponse()
        {

        }

        public ResponseError error{ get; set; }
        public string errorBody{ get; set; }
        public string id{ get; set; }
        public string game{ get; set; }
        public Dictionary<string, string> data{ get; set; }
        public int revision{ get; set; }
        public Dictionary<string, string> operation{ get; set; }

        /// <summary>
        /// Any deserialization exception is caught. Callers then get a response whose error is
        /// UnknownError and whose errorBody holds the unparsed text, rather than an exception.
        /// </summary>
        public static DataResponse Create(string rawString)
        {
            try
            {
                return JsonReader.Deserialize<DataResponse>(rawString);
            }
            catch (Exception)
            {
                return new DataResponse()
                {
                    error = ResponseError.UnknownError,
                    errorBody = rawString
                };
            }
        }
    }
}
