/*
 * Tests ExecuteAsyc, an HttpClient extension that builds a request from a RequestBase subclass,
 * sends it and parses the reply into a ResponseBase type. The request is built from the class's
 * HttpRequest attribute and its property attributes. A fake handler records each request with its
 * content type and body text, and answers with a fixed status and text. The two-type overload
 * parses a reply that does not fit the first type as the error type and converts it back. A
 * failure status throws, unless the response type implements IHttpStatusCode.
 */
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using VelraTro.Security.Model;
using Xunit;

namespace VelraTro.Security.Tests
{
    /// <summary>
    /// The template already has page=1, and the Query value replaces it: PageIndex 2 gives
    /// towers?page=2, with the key not repeated.
    /// </summary>
    [HttpRequest("towers?page=1")]
    public class TowerListRequest : RequestBase
    {
        [Query("page")]
        public int PageIndex { get; set; }

        /// <summary>
        /// Has no attribute, so on a GET it goes into the query under its own name when it is set.
        /// </summary>
        public string Keyword { get; set; }

        /// <summary>
        /// In the tests it holds only a space, and it is then left out of the query.
        /// </summary>
        public string Blank { get; set; }

        /// <summary>
        /// Sent as an X-Token request header, never in the query.
        /// </summary>
        [Head("X-Token")]
        public string Token { get; set; }

        /// <summary>
        /// Kept out of the request even when it has a value.
        /// </summary>
        [NotParameter]
        public string Secret { get; set; }

        /// <summary>
        /// A Body field on a GET request; the tests show no body is sent.
        /// </summary>
        [Body("note")]
        public string Note { get; set; }

        /// <summary>
        /// Sent in the query under the JsonProperty name tower_id.
        /// </summary>
        [JsonProperty("tower_id")]
        public string TowerId { get; set; }

        /// <summary>
        /// Left out when it is null.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Area { get; set; }

        /// <summary>
        /// Left out at its default value of 0.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public short Floor { get; set; }
    }

    /// <summary>
    /// Starts with "/", so it replaces the base URI's path instead of joining onto it.
    /// </summary>
    [HttpRequest("/status")]
    public class StatusRequest : RequestBase
    {
    }

    /// <summary>
    /// A POST with no property attributes, so both properties go into a JSON body.
    /// </summary>
    [HttpRequest("towers", "POST")]
    public class AddTowerRequest : RequestBase
    {
        public string TowerName { get; set; }

        public int Height { get; set; }
    }

    /// <summary>
    /// Body fields are form-encoded.
    /// </summary>
    [HttpRequest("login", "POST", ContentType = "application/x-www-form-urlencoded", DataType = "FORMURLENCODED")]
    public class LoginRequest : RequestBase
    {
        [Body("user")]
        public string User { get; set; }

        [Body("pass")]
        public string Password { get; set; }
    }

    /// <summary>
    /// Body fields become text parts, and File properties become file parts, of a multipart body.
    /// </summary>
    [HttpRequest("upload", "POST", ContentType = "multipart/form-data", DataType = "MULTIPARTFORMDATA")]
    public class UploadRequest : RequestBase
    {
        [Body("title")]
        public string Title { get; set; }

        [File("photo")]
        public byte[] Photo { get; set; }
    }

    /// <summary>
    /// A PUT whose properties are written as an XML body.
    /// </summary>
    [HttpRequest("towers", "PUT", ContentType = "application/xml", DataType = "XML")]
    public class XmlTowerRequest : RequestBase
    {
        public string TowerName { get; set; }
    }

    /// <summary>
    /// Items is a list, so a reply whose "items" is a string cannot be parsed as this type.
    /// </summary>
    public class TowerListResponse : ResponseBase
    {
        public string Code { get; set; }

        public int Total { get; set; }

        public List<string> Items { get; set; }
    }

    /// <summary>
    /// Items is a string here, so Convert skips it when copying onto TowerListResponse, because the
    /// types differ.
    /// </summary>
    public class ErrorResponse : ResponseBase
    {
        public string Code { get; set; }

        public string Items { get; set; }
    }

    /// <summary>
    /// Implementing IHttpStatusCode lets this type be parsed from a reply with a failure status.
    /// </summary>
    public class StatusResponse : ResponseBase, IHttpStatusCode
    {
        public string Code { get; set; }
    }

    public class HttpClientExtentionsTests
    {
        /// <summary>
        /// Stands for the API: records each request and answers with the status and text given.
        /// </summary>
        private class ApiHandler : HttpMessageHandler
        {
            private readonly HttpStatusCode _status;
            private readonly string _reply;

            public ApiHandler(string reply, HttpStatusCode status = HttpStatusCode.OK)
            {
                _reply = reply;
                _status = status;
            }

            public List<(HttpRequestMessage Request, string ContentType, string Body)> Sent { get; } = new List<(HttpRequestMessage, string, string)>();

            /// <summary>
            /// The most recent request; this throws if nothing has been sent yet.
            /// </summary>
            public (HttpRequestMessage Request, string ContentType, string Body) Last => Sent[Sent.Count - 1];

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                // The body is read inside SendAsync, while the request content still exists. A
                // request with no content, such as a GET, is recorded with null for both the type
                // and the body.
                Sent.Add((request, request.Content?.Headers.ContentType?.MediaType, request.Content == null ? null : await request.Content.ReadAsStringAsync()));
                // A new response is made for each call, because its content can be read only once.
                return new HttpResponseMessage(_status) { Content = new StringContent(_reply) };
            }
        }

        private class ListLogger : ILogger
        {
            public List<(LogLevel Level, string Message, Exception Exception)> Entries { get; } = new List<(LogLevel, string, Exception)>();

            /// <summary>
            /// Scopes are not supported; logging works without them.
            /// </summary>
            public IDisposable BeginScope<TState>(TState state) => null;

            public bool IsEnabled(LogLevel logLevel) => true;

            public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
            {
                // The formatter turns the state into the final message text that the tests search.
                Entries.Add((logLevel, formatter(state, exception), exception));
            }
        }

        private readonly ListLogger _logger = new ListLogger();

        private T Request<T>(T request) where T : RequestBase
        {
            request.Logger = _logger;
            // The base URI ends with "/", so a relative request URI is joined after "v1/".
            request.EndPointBaseUri = new Uri("http://api.test/v1/");
            return request;
        }

        [Fact]
        public async Task ExecuteAsyc_GetsAndParsesTheReply()
        {
            var handler = new ApiHandler("{\"total\":2,\"items\":[\"T1\",\"T2\"]}");

            var response = await new HttpClient(handler).ExecuteAsyc<TowerListResponse, ErrorResponse>(Request(new TowerListRequest { PageIndex = 2 }));

            Assert.Equal(2, response.Total);
            Assert.Equal(new[] { "T1", "T2" }, response.Items);
            Assert.Equal(HttpMethod.Get, handler.Last.Request.Method);
            // The relative "towers?page=1" is joined after "v1/", and page becomes 2.
            Assert.Equal("http://api.test/v1/towers?page=2", handler.Last.Request.RequestUri.AbsoluteUri);
        }

        [Fact]
        public async Task ExecuteAsyc_PostsAJsonBody()
        {
            var handler = new ApiHandler("{\"code\":\"OK\"}");

            var response = await new HttpClient(handler).ExecuteAsyc<StatusResponse>(Request(new AddTowerRequest { TowerName = "T1", Height = 30 }));

            Assert.Equal("OK", response.Code);
            Assert.Equal(HttpMethod.Post, handler.Last.Request.Method);
            Assert.Equal("application/json", handler.Last.ContentType);
            // Without serializer settings, keys keep the declared property names and order.
            Assert.Equal("{\"TowerName\":\"T1\",\"Height\":30}", handler.Last.Body);
        }

        [Fact]
        public async Task Request_PlacesEachPropertyByItsAttribute()
        {
            var handler = new ApiHandler("{}");
            var request = Request(new TowerListRequest { PageIndex = 2, Keyword = "crane", Blank = " ", Token = "abc", Secret = "s", Note = "n", TowerId = "T9", Area = "north" });

            await new HttpClient(handler).ExecuteAsyc<TowerListResponse, ErrorResponse>(request);

            var sent = handler.Last.Request;
            var query = HttpUtility.ParseQueryString(sent.RequestUri.Query);
            // Keys are page (the Query name), Keyword, tower_id (the JsonProperty name) and Area.
            // Blank is missing because it holds only a space, Token because it is a header, Secret
            // because of NotParameter, Note because it is a body field, and Floor because it is 0
            // with DefaultValueHandling.Ignore.
            Assert.Equal(new[] { "page", "Keyword", "tower_id", "Area" }, query.AllKeys);
            Assert.Equal(new[] { "2", "crane", "T9", "north" }, new[] { query["page"], query["Keyword"], query["tower_id"], query["Area"] });
            Assert.Equal(new[] { "abc" }, sent.Headers.GetValues("X-Token"));
            // The NotParameter value "s" never appears as a query key or value.
            Assert.DoesNotContain("s", sent.RequestUri.Query.Split('=', '&'));
            Assert.Null(handler.Last.Body);
        }

        [Fact]
        public async Task Request_JoinsARelativeUriAndReplacesWithARootedOne()
        {
            var handler = new ApiHandler("{}");
            var client = new HttpClient(handler);

            await client.ExecuteAsyc<StatusResponse>(Request(new StatusRequest()));
            // The rooted "/status" drops the base path "/v1/" entirely.
            Assert.Equal("http://api.test/status", handler.Last.Request.RequestUri.AbsoluteUri);

            var request = Request(new TowerListRequest());
            // This base has no trailing slash, yet the result keeps "v2". A plain Uri join would
            // have dropped it.
            request.EndPointBaseUri = new Uri("http://api.test/v2");
            await client.ExecuteAsyc<StatusResponse>(request);
            // PageIndex defaults to 0 and is still sent, because a Query value is not skipped at
            // its default.
            Assert.Equal("http://api.test/v2/towers?page=0", handler.Last.Request.RequestUri.AbsoluteUri);
        }

        [Fact]
        public async Task Request_LowersJsonKeysWhenSettingsAreGiven()
        {
            var handler = new ApiHandler("{}");

            await new HttpClient(handler).ExecuteAsyc<StatusResponse>(Request(new AddTowerRequest { TowerName = "T1" }), new JsonSerializerSettings());

            // Passing settings makes the keys camelCase, and the int Height is still written at 0.
            Assert.Equal("{\"towerName\":\"T1\",\"height\":0}", handler.Last.Body);
        }

        [Fact]
        public async Task Request_EncodesFormMultipartAndXmlBodies()
        {
            var handler = new ApiHandler("{}");
            var client = new HttpClient(handler);

            await client.ExecuteAsyc<StatusResponse>(Request(new LoginRequest { User = "ann", Password = " a b " }));
            Assert.Equal("application/x-www-form-urlencoded", handler.Last.ContentType);
            // " a b " is trimmed to "a b", and form encoding turns its space into "+".
            Assert.Equal("user=ann&pass=a+b", handler.Last.Body);

            await client.ExecuteAsyc<StatusResponse>(Request(new UploadRequest { Title = "T1", Photo = new byte[] { 0x50, 0x4E, 0x47 } }));
            Assert.Equal("multipart/form-data", handler.Last.ContentType);
            Assert.Matches("name=title\\s+T1\\s", handler.Last.Body);
            // The file part's raw bytes appear in the body read as text.
            Assert.Matches("name=photo\\s+PNG\\s", handler.Last.Body);

            await client.ExecuteAsyc<StatusResponse>(Request(new XmlTowerRequest { TowerName = "T1" }));
            Assert.Equal(HttpMethod.Put, handler.Last.Request.Method);
            Assert.Equal("application/xml", handler.Last.ContentType);
            // Each property is written as a Key/Value pair; the Value element may carry attributes
            // such as a type.
            Assert.Matches("<Key>TowerName</Key><Value[^>]*>T1</Value>", handler.Last.Body);
        }

        [Fact]
        public async Task Reply_IsCutToItsJsonAndLoggedOnRequest()
        {
            // Text before the JSON object is dropped before parsing, giving Total 3.
            var handler = new ApiHandler("jsonp:{\"total\":3}");

            var response = await new HttpClient(handler).ExecuteAsyc<TowerListResponse, ErrorResponse>(Request(new StatusRequest()), isWriteLog: true);

            Assert.Equal(3, response.Total);
            var entry = Assert.Single(_logger.Entries);
            // With isWriteLog, one entry holds the method, the full URI and the raw reply.
            Assert.Contains("GET http://api.test/status", entry.Message);
            Assert.Contains("jsonp:{\"total\":3}", entry.Message);
        }

        [Fact]
        public async Task Reply_ThatDoesNotFitIsParsedAsTheErrorResponse()
        {
            var handler = new ApiHandler("{\"code\":\"E42\",\"items\":\"none\"}");

            var response = await new HttpClient(handler).ExecuteAsyc<TowerListResponse, ErrorResponse>(Request(new StatusRequest()));

            Assert.Equal("E42", response.Code);
            // The reply fails as TowerListResponse because "items" is a string, so it is parsed as
            // ErrorResponse and converted. Code is copied, since both are strings; Items stays
            // null, since string and List<string> differ.
            Assert.Null(response.Items);
            // A successful call without isWriteLog logs nothing, even when it falls back to the
            // error type.
            Assert.Empty(_logger.Entries);
        }

        [Fact]
        public async Task Reply_WithAFailureStatusThrowsAndIsLogged()
        {
            var handler = new ApiHandler("{\"code\":\"E500\"}", HttpStatusCode.InternalServerError);

            // Status 500 with a response type that lacks IHttpStatusCode throws
            // HttpRequestException.
            await Assert.ThrowsAsync<HttpRequestException>(() => new HttpClient(handler).ExecuteAsyc<TowerListResponse, ErrorResponse>(Request(new StatusRequest())));

            var entry = Assert.Single(_logger.Entries);
            Assert.Equal(LogLevel.Error, entry.Level);
            // The failure is logged at Error level with its exception, even without isWriteLog.
            Assert.IsType<HttpRequestException>(entry.Exception);
        }

        [Fact]
        public async Task Reply_WithAFailureStatusIsParsedForAnIHttpStatusCodeResponse()
        {
            var client = new HttpClient(new ApiHandler("{\"code\":\"E400\",\"total\":1}", HttpStatusCode.BadRequest));

            var response = await client.ExecuteAsyc<StatusResponse>(Request(new StatusRequest()));

            Assert.Equal("E400", response.Code);
            // The same 400 reply throws for TowerListResponse, which lacks IHttpStatusCode.
            await Assert.ThrowsAsync<HttpRequestException>(() => client.ExecuteAsyc<TowerListResponse>(Request(new StatusRequest())));
        }

        [Fact]
        public async Task ExecuteAsyc_WorksTwiceOnOneClient()
        {
            var client = new HttpClient(new ApiHandler("{\"code\":\"OK\"}"));

            Assert.Equal("OK", (await client.ExecuteAsyc<StatusResponse>(Request(new StatusRequest()))).Code);
            Assert.Equal("OK", (await client.ExecuteAsyc<StatusResponse>(Request(new StatusRequest()))).Code);
            // HttpClient refuses Timeout changes once it has sent a request, yet the second call
            // still succeeds. The timeout ends up at five minutes.
            Assert.Equal(TimeSpan.FromMinutes(5), client.Timeout);
        }
    }
}
