/*
 * Marks a request class with its URI, HTTP method, content type and body encoding. The tests show
 * that a relative URI is joined onto EndPointBaseUri, while a URI starting with "/" replaces the
 * base path.
 */
using System;
using System.Net.Http;

namespace VelraTro.Security.Model
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class HttpRequestAttribute : Attribute
    {
        public HttpRequestAttribute(string requestUri, string method = "GET")
        {
            RequestUri = requestUri;
            // HttpMethod rejects a null or empty method string, so a bad verb fails here.
            Method = new HttpMethod(method);
        }

        public string RequestUri { get; set; }

        public HttpMethod Method { get; }

        public string ContentType { get; set; } = "application/json";

        /// <summary>
        /// JSON, FORMURLENCODED, MULTIPARTFORMDATA or XML.
        /// </summary>
        public string DataType { get; set; } = "JSON";
    }
}
