/*
 * Turns a request object into an HttpRequestMessage by reflection, sends it through HttpClient and
 * deserializes the JSON reply into a response type. Both ExecuteAsyc overloads call
 * GetRequestMessage, which reads the class's HttpRequestAttribute for the URI, method, content
 * type and data type. It then sorts each public property into query, body, form, file or header
 * values, and builds the body that DataType selects. The reply text is logged on request or on
 * failure, cut back to its first brace or bracket, then deserialized. ValueEquals, GetDefaultValue
 * and GetTypeCode let properties marked DefaultValueHandling.Ignore be left out when they hold
 * their type's default.
 */
using VelraTro.Json;
using VelraTro.Security.Model;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Net.Http.Formatting;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using HttpMethod = System.Net.Http.HttpMethod;

namespace System.Net.Http
{
    /// <summary>
    /// 响应请求方法扩展        
    /// </summary>
    public static class HttpClientExtentions
    {
        /// <summary>
        /// 数据类型
        /// </summary>
        private enum PrimitiveTypeCode
        {
            /// <summary>
            /// GetTypeCode only ever returns codes that have an entry in TypeCodeMap, or Object;
            /// Empty, DateTimeOffset, BigInteger and DBNull have no entry, so nothing produces
            /// them.
            /// </summary>
            Empty,
            Object,
            Char,
            CharNullable,
            Boolean,
            BooleanNullable,
            SByte,
            SByteNullable,
            Int16,
            Int16Nullable,
            UInt16,
            UInt16Nullable,
            Int32,
            Int32Nullable,
            Byte,
            ByteNullable,
            UInt32,
            UInt32Nullable,
            Int64,
            Int64Nullable,
            UInt64,
            UInt64Nullable,
            Single,
            SingleNullable,
            Double,
            DoubleNullable,
            DateTime,
            DateTimeNullable,
            DateTimeOffset,
            DateTimeOffsetNullable,
            Decimal,
            DecimalNullable,
            Guid,
            GuidNullable,
            TimeSpan,
            TimeSpanNullable,
            BigInteger,
            BigIntegerNullable,
            Uri,
            String,
            Bytes,
            DBNull
        }

        /// <summary>
        /// JSON 序列化类
        /// </summary>
        private static JsonMediaTypeFormatter _jsonMediaTypeFormatter = null;

        /// <summary>
        /// JSON 序列化类
        /// </summary>
        private static JsonMediaTypeFormatter JsonMediaTypeFormatter
        {
            get
            {
                // The formatter is built on first read and reused afterwards, and it carries
                // Constant.WebApiSerializerSettings.
                if (_jsonMediaTypeFormatter == null)
                {
                    _jsonMediaTypeFormatter = new JsonMediaTypeFormatter()
                    {
                        SerializerSettings = Constant.WebApiSerializerSettings
                    };
                }
                return _jsonMediaTypeFormatter;
            }
        }

        /// <summary>
        /// 请求API接口
        /// </summary>
        /// <typeparam name="TResponse"></typeparam>
        /// <typeparam name="TErrorResponse"></typeparam>
        /// <param name="client"></param>
        /// <param name="request"></param>
        /// <param name="jsonSettings"></param>
        /// <param name="isWriteLog"></param>
        /// <returns></returns>
        public static async Task<TResponse> ExecuteAsyc<TResponse, TErrorResponse>(this HttpClient client, RequestBase request, JsonSerializerSettings jsonSettings = null, bool isWriteLog = false)
            where TResponse : ResponseBase
            where TErrorResponse : ResponseBase
        {
            // The variable is assigned on every path that finishes without an exception, so the
            // return below always has a value.
            TResponse response;

            // GetRequestMessage throws when the request class has no HttpRequestAttribute; the
            // using block disposes the message, and with it any content that was attached.
            using (var httpRequestMessage = GetRequestMessage(request, jsonSettings))
            {
                var json = string.Empty;

                // The log text is built before sending so that a failed send can still report what
                // went out; it lists only httpRequestMessage.Headers, so content headers such as
                // Content-Type do not appear in it.
                var strMsg = new StringBuilder();
                strMsg.AppendFormat("URL：{0} {1}", httpRequestMessage.Method.ToString(), httpRequestMessage.RequestUri.AbsoluteUri);
                strMsg.AppendLine();
                strMsg.AppendLine("Request Headers：");
                foreach (var header in httpRequestMessage.Headers)
                {
                    strMsg.AppendFormat("\t{0}={1}", header.Key, string.Join(",", header.Value));
                    strMsg.AppendLine();
                }
                // The body of every content kind, including multipart, is read back as text just
                // for this log line.
                strMsg.AppendFormat("Request Body：{0}", httpRequestMessage.Content == null ? string.Empty : await httpRequestMessage.Content.ReadAsStringAsync());
                strMsg.AppendLine();

                try
                {
                    using (var httpResponseMessage = await client.SendAsync(httpRequestMessage))
                    {
                        // A non-2xx status throws HttpRequestException before the body is read, so
                        // that exception is logged with the request text and no response body.
                        httpResponseMessage.EnsureSuccessStatusCode();

                        json = await httpResponseMessage.Content.ReadAsStringAsync();
                        strMsg.AppendFormat("Response Body：{0}", json);

                        // When isWriteLog is true, the full request and response are logged at
                        // error level even though the call succeeded.
                        if (isWriteLog)
                        {
                            request.Logger.LogError(strMsg.ToString().Trim());
                        }

                        // Leading text before the JSON is cut off, while trailing text is not:
                        // "OK{\"code\":0}" ends with "}" and has "{" at index 2, so it becomes
                        // "{\"code\":0}"; "x[1,2]" becomes "[1,2]". A body that begins with the
                        // bracket (pos 0) is left unchanged.
                        var pos = 0;
                        if (json.EndsWith("}") && json.Contains("{"))
                        {
                            pos = json.IndexOf("{");
                            if (pos > 0)
                                json = json.Remove(0, pos);
                        }
                        if (json.EndsWith("]") && json.Contains("["))
                        {
                            pos = json.IndexOf("[");
                            if (pos > 0)
                                json = json.Remove(0, pos);
                        }

                        // Any exception from the first parse sends the same text to
                        // TErrorResponse, whose result is then passed through Convert<TResponse>;
                        // if that second parse throws too, the outer catch logs it together with
                        // the response body.
                        try
                        {
                            // The caller's settings are used when they are given, and
                            // Constant.WebApiSerializerSettings otherwise.
                            response = JsonConvert.DeserializeObject<TResponse>(json, jsonSettings == null ? Constant.WebApiSerializerSettings : jsonSettings);
                        }
                        catch (Exception)
                        {
                            var error = JsonConvert.DeserializeObject<TErrorResponse>(json, jsonSettings == null ? Constant.WebApiSerializerSettings : jsonSettings);
                            response = error.Convert<TResponse>();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The log holds whatever strMsg reached: the request only, or the request and
                    // response once the body has been read.
                    request.Logger.LogError(ex, strMsg.ToString().Trim());
                    throw ex;
                }
            }
            return response;
        }

        /// <summary>
        /// 请求API接口
        /// </summary>
        /// <typeparam name="TResponse"></typeparam>
        /// <param name="client"></param>
        /// <param name="request"></param>
        /// <param name="jsonSettings"></param>
        /// <param name="isWriteLog"></param>
        /// <returns></returns>
        public static async Task<TResponse> ExecuteAsyc<TResponse>(this HttpClient client, RequestBase request, JsonSerializerSettings jsonSettings = null, bool isWriteLog = false)
            where TResponse : ResponseBase
        {
            // This overload adds a fixed five-minute timeout, skips the status check for response
            // types that pass IsImplemented<IHttpStatusCode>(), and has no error-type fallback.
            TResponse response;

            using (var httpRequestMessage = GetRequestMessage(request, jsonSettings))
            {
                var json = string.Empty;

                var strMsg = new StringBuilder();
                strMsg.AppendFormat("URL：{0} {1}", httpRequestMessage.Method.ToString(), httpRequestMessage.RequestUri.AbsoluteUri);
                strMsg.AppendLine();
                strMsg.AppendLine("Request Headers：");
                foreach (var header in httpRequestMessage.Headers)
                {
                    strMsg.AppendFormat("\t{0}={1}", header.Key, string.Join(",", header.Value));
                    strMsg.AppendLine();
                }
                strMsg.AppendFormat("Request Body：{0}", httpRequestMessage.Content == null ? string.Empty : await httpRequestMessage.Content.ReadAsStringAsync());
                strMsg.AppendLine();

                try
                {
                    // HttpClient rejects a Timeout change after its first request, so the timeout
                    // is set only while it differs.
                    if (client.Timeout != TimeSpan.FromMinutes(5))
                        client.Timeout = TimeSpan.FromMinutes(5);

                    using (var httpResponseMessage = await client.SendAsync(httpRequestMessage))
                    {
                        // When IsImplemented<IHttpStatusCode>() is true for TResponse, an error
                        // status does not throw, and the error body is deserialized like any
                        // other.
                        if (typeof(TResponse).IsImplemented<IHttpStatusCode>() == false)
                        {
                            httpResponseMessage.EnsureSuccessStatusCode();
                        }

                        json = await httpResponseMessage.Content.ReadAsStringAsync();
                        strMsg.AppendFormat("Response Body：{0}", json);

                        if (isWriteLog)
                        {
                            request.Logger.LogError(strMsg.ToString().Trim());
                        }

                        var pos = 0;
                        if (json.EndsWith("}") && json.Contains("{"))
                        {
                            pos = json.IndexOf("{");
                            if (pos > 0)
                                json = json.Remove(0, pos);
                        }
                        if (json.EndsWith("]") && json.Contains("["))
                        {
                            pos = json.IndexOf("[");
                            if (pos > 0)
                                json = json.Remove(0, pos);
                        }

                        // Without a fallback type, a body that cannot be parsed as TResponse
                        // throws into the catch below, where it is logged together with the
                        // response text.
                        response = JsonConvert.DeserializeObject<TResponse>(json, jsonSettings == null ? Constant.WebApiSerializerSettings : jsonSettings);
                    }
                }
                catch (Exception ex)
                {
                    request.Logger.LogError(ex, strMsg.ToString().Trim());
                    throw ex;
                }
            }
            return response;
        }

        /// <summary>
        /// 获取请求对象
        /// </summary>
        /// <param name="request"></param>
        /// <param name="jsonSettings"></param>
        /// <returns></returns>
        private static HttpRequestMessage GetRequestMessage(RequestBase request, JsonSerializerSettings jsonSettings = null)
        {
            // The runtime type drives the attribute lookup and each property lookup, so members of
            // a derived request class are included.
            var type = request.GetType();

            // Because inherit is true, a request class picks up the attribute from a base class
            // that carries it.
            var attributeHttpRequest = type.GetCustomAttribute<HttpRequestAttribute>(true);
            if (attributeHttpRequest == null)
                throw new Exception("请求对象实例未定义 HttpRequestAttribute");

            #region Uri

            var reqUri = attributeHttpRequest.RequestUri;
            Uri http_uri = null;
            if (reqUri.HasVal())
            {
                if (!reqUri.StartsWith("/"))
                    reqUri = $"{request.EndPointBaseUri.AbsolutePath.TrimEnd('/')}/{attributeHttpRequest.RequestUri}";

                http_uri = new Uri(request.EndPointBaseUri, reqUri);
            }
            else
            {
                // When RequestUri has no value (per HasVal), the endpoint base URI is the target
                // as it stands.
                http_uri = request.EndPointBaseUri;
            }
            #endregion

            HttpContent http_content = null;
            IDictionary<string, string> http_header = null;

            #region 组合请求参数

            {
                // ContentType decides whether body values go into the form dictionary or the
                // object dictionary, and DataType later picks the dictionary that becomes the
                // body, so the two settings must match for body values to be sent.
                var requestContentType = attributeHttpRequest.ContentType;
                IDictionary<string, object> http_content_data = null;
                IDictionary<string, string> http_content_form_urlencoded_data = null;
                IDictionary<string, byte[]> http_content_files = null;

                // Any query already on the composed URI is the starting point, and request values
                // are merged into it.
                var query = http_uri.QueryString();
                // RouteValueDictionary built from an object holds one name/value pair per public
                // instance property of that object.
                var routeData = new RouteValueDictionary(request);

                // The dictionary is never null here; the count check skips the walk for a class
                // with no readable properties.
                if (routeData != null && routeData.Count > 0)
                {
                    PropertyInfo propInfo;
                    RequestParameterAttribute attr;

                    var paramName = string.Empty;
                    var paramFlag = 0;

                    foreach (var item in routeData)
                    {
                        paramName = string.Empty;

                        propInfo = type.GetProperty(item.Key);

                        // A property marked NotParameterAttribute is left out of every part of the
                        // request.
                        if (propInfo.IsDefined(typeof(NotParameterAttribute), true))
                            continue;

                        // The lookup order sets precedence when a property carries several
                        // markers: File over Body over Query over Head, so a property with both
                        // Body and Query goes to the body.
                        attr = propInfo.GetCustomAttribute<FileAttribute>(true);
                        if (attr == null)
                            attr = propInfo.GetCustomAttribute<BodyAttribute>(true);
                        if (attr == null)
                            attr = propInfo.GetCustomAttribute<QueryAttribute>(true);
                        if (attr == null)
                            attr = propInfo.GetCustomAttribute<HeadAttribute>(true);

                        if (attr != null)
                        {
                            // paramFlag codes are 0 for query, 1 for body, 2 for file and 3 for
                            // header, and both branches set the code again for each property.
                            if (attr is FileAttribute) paramFlag = 2;
                            if (attr is BodyAttribute) paramFlag = 1;
                            if (attr is QueryAttribute) paramFlag = 0;
                            if (attr is HeadAttribute) paramFlag = 3;

                            paramName = attr.Name;
                        }
                        else
                        {
                            // An unmarked property goes to the body for POST and PUT and to the
                            // query string for every other method; on a GET, every unmarked
                            // property becomes a query parameter.
                            paramFlag = attributeHttpRequest.Method.Equals(HttpMethod.Post) || attributeHttpRequest.Method.Equals(HttpMethod.Put) ? 1 : 0;

                            var jsonAttr = propInfo.GetCustomAttribute<JsonPropertyAttribute>(true);

                            // These JsonProperty checks apply only to unmarked properties; a
                            // marked property is never skipped for being null or default here.
                            if (jsonAttr != null && jsonAttr.NullValueHandling == NullValueHandling.Ignore && item.Value == null)
                            {
                                continue;
                            }

                            // An int holding 0 matches GetDefaultValue's boxed int 0 and is
                            // skipped; a short 0 is compared with int 0 through the integer branch
                            // of ValueEquals and is skipped too. A boxed int? value reports int as
                            // its type, so it is compared with plain 0.
                            if (jsonAttr != null && jsonAttr.DefaultValueHandling == DefaultValueHandling.Ignore && (item.Value == null || (item.Value != null && ValueEquals(item.Value, GetDefaultValue(item.Value.GetType())))))
                            {
                                continue;
                            }

                            // The wire name comes from JsonProperty.PropertyName when it is set,
                            // and otherwise from the property name.
                            paramName = jsonAttr?.PropertyName ?? item.Key;
                        }

                        // Every case drops values that are null or whose ToString() is empty or
                        // whitespace; collections and byte arrays print their type name, so they
                        // are not dropped by this test.
                        switch (paramFlag)
                        {
                            case 2:
                                // byte[] values are taken as they are, strings become UTF-8 bytes,
                                // and any other object is serialized with System.Text.Json, so
                                // Newtonsoft settings and JsonProperty names do not shape those
                                // bytes.
                                if (item.Value != null && !string.IsNullOrWhiteSpace(item.Value.ToString()))
                                {
                                    byte[] bytes = null;
                                    if (item.Value is byte[])
                                        bytes = (byte[])item.Value;
                                    else if (item.Value is string)
                                    {
                                        if (!string.IsNullOrWhiteSpace(item.Value.ToString()))
                                            bytes = Encoding.UTF8.GetBytes(item.Value.ToString());
                                    }
                                    else
                                        bytes = System.Text.Json.JsonSerializer.SerializeToUtf8Bytes(item.Value);

                                    // Each bucket is case-insensitive, so "Name" and "name" share
                                    // one entry and the later property in enumeration order wins.
                                    if (http_content_files == null)
                                        http_content_files = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

                                    if (http_content_files.ContainsKey(paramName))
                                        http_content_files[paramName] = bytes;
                                    else
                                        http_content_files.Add(paramName, bytes);
                                }
                                break;
                            case 1:
                                if (item.Value != null && !string.IsNullOrWhiteSpace(item.Value.ToString()))
                                {
                                    // For form and multipart content types, the value is sent as
                                    // its ToString() text, so nested objects are not expanded.
                                    if (requestContentType.Equals("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase) ||
                                        requestContentType.Equals("multipart/form-data", StringComparison.OrdinalIgnoreCase))
                                    {
                                        var keyValue = item.Value.ToString();

                                        if (!string.IsNullOrWhiteSpace(keyValue))
                                        {
                                            if (http_content_form_urlencoded_data == null)
                                                http_content_form_urlencoded_data = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

                                            if (http_content_form_urlencoded_data.ContainsKey(paramName))
                                                http_content_form_urlencoded_data[paramName] = keyValue;
                                            else
                                                http_content_form_urlencoded_data.Add(paramName, keyValue);
                                        }
                                    }
                                    else
                                    {
                                        // With a JSON content type and jsonSettings present, the
                                        // first letter is lowercased: "OrderId" becomes "orderId",
                                        // whatever the settings contain.
                                        if (requestContentType.Equals("application/json", StringComparison.OrdinalIgnoreCase) && jsonSettings.HasVal())
                                            paramName = $"{paramName.Substring(0, 1).ToLower()}{paramName.Remove(0, 1)}";

                                        if (http_content_data == null)
                                            http_content_data = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

                                        // The raw object is kept so that the serializer decides
                                        // how it is written.
                                        if (http_content_data.ContainsKey(paramName))
                                            http_content_data[paramName] = item.Value;
                                        else
                                            http_content_data.Add(paramName, item.Value);
                                    }
                                }
                                break;
                            case 3: // Http Request Header
                                // Header values are sent as ToString() text.
                                if (item.Value != null && !string.IsNullOrWhiteSpace(item.Value.ToString()))
                                {
                                    if (http_header == null)
                                    {
                                        http_header = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                                    }

                                    if (http_header.ContainsKey(paramName))
                                        http_header[paramName] = item.Value.ToString();
                                    else
                                        http_header.Add(paramName, item.Value.ToString());
                                }
                                break;
                            default: // QueryString
                                // query is the collection returned by ParseQueryString, so the
                                // null check does not trigger for it.
                                if (item.Value != null && !string.IsNullOrWhiteSpace(item.Value.ToString()))
                                {
                                    if (query == null)
                                        query = new NameValueCollection();

                                    // A key the base URI already holds is replaced.
                                    if (query.AllKeys.Contains(paramName))
                                        query.Set(paramName, item.Value.ToString());
                                    else
                                        query.Add(paramName, item.Value.ToString());
                                }
                                break;
                        }
                    }
                }

                // The merged collection's text replaces the URI's whole query; an empty collection
                // leaves the URI as it was built.
                if (query != null && query.Count > 0)
                {
                    var builder = new UriBuilder(http_uri)
                    {
                        Query = $"?{query.ToString()}"
                    };
                    http_uri = builder.Uri;
                }

                // Only POST and PUT get a body, so values routed to the body, form or files on
                // other methods are collected and then dropped.
                if (attributeHttpRequest.Method.Equals(HttpMethod.Post) || attributeHttpRequest.Method.Equals(HttpMethod.Put))
                {
                    // DataType is matched case-sensitively against these exact strings, and any
                    // other value falls through to the XML branch.
                    switch (attributeHttpRequest.DataType)
                    {
                        case "FORMURLENCODED":
                            // Keys and trimmed values are URL-encoded and joined with "&":
                            // {"name":"a b","id":"7"} becomes "name=a+b&id=7". An exception while
                            // building is logged, and the request then goes without a body.
                            if (http_content_form_urlencoded_data != null && http_content_form_urlencoded_data.Count > 0)
                            {
                                try
                                {
                                    var builder = new StringBuilder();
                                    foreach (var item in http_content_form_urlencoded_data)
                                    {
                                        if (builder.Length > 0)
                                        {
                                            builder.Append("&");
                                        }

                                        builder.AppendFormat("{0}={1}", System.Web.HttpUtility.UrlEncode(item.Key), item.Value.HasVal() ? System.Web.HttpUtility.UrlEncode(item.Value.Trim()) : string.Empty);
                                    }
                                    http_content = new StringContent(builder.ToString(), Encoding.UTF8, "application/x-www-form-urlencoded");
                                }
                                catch (Exception ex)
                                {
                                    request.Logger.LogError(ex, ex.Message);
                                }
                            }
                            break;

                        case "MULTIPARTFORMDATA":
                            if ((http_content_form_urlencoded_data != null && http_content_form_urlencoded_data.Count > 0) ||
                                (http_content_files != null && http_content_files.Count > 0))
                            {
                                // Form fields become StringContent parts and files become
                                // ByteArrayContent parts named by their key, added in dictionary
                                // order, with no file name passed.
                                var multipartFormDataContent = new MultipartFormDataContent();
                                if (http_content_form_urlencoded_data != null && http_content_form_urlencoded_data.Count > 0)
                                {
                                    foreach (var item in http_content_form_urlencoded_data)
                                    {
                                        multipartFormDataContent.Add(new StringContent(item.Value), item.Key);
                                    }
                                }

                                if (http_content_files != null && http_content_files.Count > 0)
                                {
                                    foreach (var item in http_content_files)
                                    {
                                        multipartFormDataContent.Add(new ByteArrayContent(item.Value), item.Key);
                                    }
                                }
                                http_content = multipartFormDataContent;
                            }
                            break;

                        case "JSON":
                            if (http_content_data != null && http_content_data.Count > 0)
                            {
                                // Without caller settings this uses Newtonsoft's own defaults, not
                                // Constant.WebApiSerializerSettings; the media type comes from the
                                // attribute's ContentType.
                                var json = jsonSettings.HasVal() ? JsonConvert.SerializeObject(http_content_data, jsonSettings) : JsonConvert.SerializeObject(http_content_data);
                                http_content = new StringContent(json, Encoding.UTF8, attributeHttpRequest.ContentType);
                            }
                            break;

                        case "XML":
                        default:
                            if (http_content_data != null && http_content_data.Count > 0)
                            {
                                // The dictionary is written through ObjectContent with an
                                // XmlMediaTypeFormatter and the attribute's ContentType.
                                http_content = new ObjectContent(http_content_data.GetType(), http_content_data, new XmlMediaTypeFormatter(), attributeHttpRequest.ContentType);
                            }
                            break;
                    }
                }
            }

            #endregion

            // The method comes from the attribute, and content is attached only when a branch
            // above built it.
            var httpRequestMessage = new HttpRequestMessage(attributeHttpRequest.Method, http_uri);
            if (http_content != null)
                httpRequestMessage.Content = http_content;

            // Header values are added to the request headers collection, not the content headers;
            // TryAddWithoutValidation returns false for a name that belongs to content headers,
            // and that value is not added.
            if (http_header != null)
            {
                foreach (var item in http_header)
                {
                    // 添加 Headers 参数；需要判断参数的合法性,
                    // 例如：使用 httpRequestMessage.Headers.Add 方式添加一个包含 ':' 字符串的值会抛异常。
                    httpRequestMessage.Headers.TryAddWithoutValidation(item.Key, item.Value);
                }
            }

            return httpRequestMessage;
        }

        /// <summary>
        /// 获取查询字符串
        /// </summary>
        /// <param name="uri"></param>
        /// <returns></returns>
        private static NameValueCollection QueryString(this Uri uri)
        {
            var query = uri.Query;

            if (!string.IsNullOrWhiteSpace(query) && query.StartsWith("?"))
                query = query.Remove(0, 1);

            return System.Web.HttpUtility.ParseQueryString(query);
        }

        /// <summary>
        /// 值是否相等
        /// </summary>
        /// <param name="objA"></param>
        /// <param name="objB"></param>
        /// <returns></returns>
        private static bool ValueEquals(object objA, object objB)
        {
            // The reference test catches a shared instance and the case where both are null; two
            // boxed values are separate objects, so equal value types reach the checks below.
            if (objA == objB)
            {
                return true;
            }

            if (objA == null || objB == null)
            {
                return false;
            }

            if (objA.GetType() != objB.GetType())
            {
                // Integers of different widths compare by value: short 0 and int 0 both convert to
                // decimal 0 and are equal. A decimal is not an integer here, so decimal 0 against
                // int 0 gives false.
                if (IsInteger(objA) && IsInteger(objB))
                {
                    return Convert.ToDecimal(objA, CultureInfo.CurrentCulture).Equals(Convert.ToDecimal(objB, CultureInfo.CurrentCulture));
                }

                // Floating types of different kinds compare approximately: 0.1f widens to about
                // 0.10000000149 against 0.1, a gap near 1.5e-9, far above the tolerance of about
                // 2.3e-15, so they count as unequal.
                if ((objA is double || objA is float || objA is decimal) && (objB is double || objB is float || objB is decimal))
                {
                    return ApproxEquals(Convert.ToDouble(objA, CultureInfo.CurrentCulture), Convert.ToDouble(objB, CultureInfo.CurrentCulture));
                }

                return false;
            }

            // Values of the same type fall back to their own Equals.
            return objA.Equals(objB);
        }

        /// <summary>
        /// 比较值是否相近
        /// </summary>
        /// <param name="d1"></param>
        /// <param name="d2"></param>
        /// <returns></returns>
        private static bool ApproxEquals(double d1, double d2)
        {
            if (d1 == d2)
                return true;

            // The factor is double machine epsilon, scaled by the two magnitudes plus 10, so near
            // zero the tolerance stays around 2.2e-15. For 1 and 1+1e-15 it is (1+1+10)*2.22e-16 ≈
            // 2.7e-15, which covers the 1e-15 gap, so they are equal.
            var tolerance = (Math.Abs(d1) + Math.Abs(d2) + 10.0) * 2.2204460492503131E-16;
            var difference = d1 - d2;

            return -tolerance < difference && tolerance > difference;
        }

        /// <summary>
        /// 判断是否是数值类型
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static bool IsInteger(object value)
        {
            // Enums resolve to their underlying type, so an int-backed enum value counts as an
            // integer; char, bool and every nullable code do not. The value must be non-null,
            // which ValueEquals ensures before calling.
            switch (GetTypeCode(value.GetType()))
            {
                case PrimitiveTypeCode.SByte:
                case PrimitiveTypeCode.Int16:
                case PrimitiveTypeCode.UInt16:
                case PrimitiveTypeCode.Int32:
                case PrimitiveTypeCode.Byte:
                case PrimitiveTypeCode.UInt32:
                case PrimitiveTypeCode.Int64:
                case PrimitiveTypeCode.UInt64:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// 获取默认值
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private static object GetDefaultValue(Type type)
        {
            // Reference types default to null, so a non-null string or object never equals its
            // default here.
            if (!type.IsValueType)
                return null;

            // For an enum, GetTypeCode yields the underlying code, so an int-backed enum gets int
            // 0; ValueEquals then sees two integers and converts both to decimal, so an enum value
            // of 0 is treated as default.
            switch (GetTypeCode(type))
            {
                case PrimitiveTypeCode.Boolean:
                    return false;

                case PrimitiveTypeCode.Char:
                case PrimitiveTypeCode.SByte:
                case PrimitiveTypeCode.Int16:
                case PrimitiveTypeCode.UInt16:
                case PrimitiveTypeCode.Int32:
                case PrimitiveTypeCode.Byte:
                case PrimitiveTypeCode.UInt32:
                    return 0;

                case PrimitiveTypeCode.Int64:
                case PrimitiveTypeCode.UInt64:
                    return 0L;

                case PrimitiveTypeCode.Single:
                    return 0f;

                case PrimitiveTypeCode.Double:
                    return 0d;

                case PrimitiveTypeCode.Decimal:
                    return new decimal(0);

                case PrimitiveTypeCode.DateTime:
                    return default(DateTime);

                case PrimitiveTypeCode.Guid:
                    return default(Guid);

                default:
                    // Other structs such as TimeSpan get a default instance from
                    // Activator.CreateInstance, unless IsNullable reports the type as nullable, in
                    // which case the default is null.
                    return type.IsNullable() ? null : Activator.CreateInstance(type);
            }
        }

        /// <summary>
        /// Lookup is by exact type, with nullable and plain forms listed separately; any type
        /// without an entry (and not an enum) maps to Object in GetTypeCode.
        /// </summary>
        private static readonly Dictionary<Type, PrimitiveTypeCode> TypeCodeMap =
            new Dictionary<Type, PrimitiveTypeCode>
            {
                {typeof(char), PrimitiveTypeCode.Char},
                {typeof(char?), PrimitiveTypeCode.CharNullable},
                {typeof(bool), PrimitiveTypeCode.Boolean},
                {typeof(bool?), PrimitiveTypeCode.BooleanNullable},
                {typeof(sbyte), PrimitiveTypeCode.SByte},
                {typeof(sbyte?), PrimitiveTypeCode.SByteNullable},
                {typeof(short), PrimitiveTypeCode.Int16},
                {typeof(short?), PrimitiveTypeCode.Int16Nullable},
                {typeof(ushort), PrimitiveTypeCode.UInt16},
                {typeof(ushort?), PrimitiveTypeCode.UInt16Nullable},
                {typeof(int), PrimitiveTypeCode.Int32},
                {typeof(int?), PrimitiveTypeCode.Int32Nullable},
                {typeof(byte), PrimitiveTypeCode.Byte},
                {typeof(byte?), PrimitiveTypeCode.ByteNullable},
                {typeof(uint), PrimitiveTypeCode.UInt32},
                {typeof(uint?), PrimitiveTypeCode.UInt32Nullable},
                {typeof(long), PrimitiveTypeCode.Int64},
                {typeof(long?), PrimitiveTypeCode.Int64Nullable},
                {typeof(ulong), PrimitiveTypeCode.UInt64},
                {typeof(ulong?), PrimitiveTypeCode.UInt64Nullable},
                {typeof(float), PrimitiveTypeCode.Single},
                {typeof(float?), PrimitiveTypeCode.SingleNullable},
                {typeof(double), PrimitiveTypeCode.Double},
                {typeof(double?), PrimitiveTypeCode.DoubleNullable},
                {typeof(DateTime), PrimitiveTypeCode.DateTime},
                {typeof(DateTime?), PrimitiveTypeCode.DateTimeNullable},
                {typeof(decimal), PrimitiveTypeCode.Decimal},
                {typeof(decimal?), PrimitiveTypeCode.DecimalNullable},
                {typeof(Guid), PrimitiveTypeCode.Guid},
                {typeof(Guid?), PrimitiveTypeCode.GuidNullable},
                {typeof(TimeSpan), PrimitiveTypeCode.TimeSpan},
                {typeof(TimeSpan?), PrimitiveTypeCode.TimeSpanNullable},
                {typeof(Uri), PrimitiveTypeCode.Uri},
                {typeof(string), PrimitiveTypeCode.String},
                {typeof(byte[]), PrimitiveTypeCode.Bytes}
            };

        /// <summary>
        /// Callers that need only the code go through this overload, which discards the enum flag.
        /// </summary>
        private static PrimitiveTypeCode GetTypeCode(Type t)
        {
            return GetTypeCode(t, out _);
        }

        private static PrimitiveTypeCode GetTypeCode(Type t, out bool isEnum)
        {
            // The map is checked first. An enum then resolves through its underlying type, so an
            // enum declared on byte gives Byte, and a nullable enum resolves through the nullable
            // form of that type, giving ByteNullable.
            if (TypeCodeMap.TryGetValue(t, out var primitiveTypeCode))
            {
                isEnum = false;
                return primitiveTypeCode;
            }

            if (t.IsEnum)
            {
                isEnum = true;
                return GetTypeCode(Enum.GetUnderlyingType(t));
            }

            if (IsNullableType(t))
            {
                var nonNullable = Nullable.GetUnderlyingType(t);
                if (nonNullable.IsEnum)
                {
                    var nullableUnderlyingType = typeof(Nullable<>).MakeGenericType(Enum.GetUnderlyingType(nonNullable));
                    isEnum = true;
                    return GetTypeCode(nullableUnderlyingType);
                }
            }

            isEnum = false;
            return PrimitiveTypeCode.Object;
        }

        /// <summary>
        /// The NotNull marker on the parameter lets nullable analysis treat value as non-null once
        /// this method returns, since a null value throws ArgumentNullException named by
        /// parameterName.
        /// </summary>
        private static void ArgumentNotNull([NotNull] object value, string parameterName)
        {
            if (value == null)
            {
                throw new ArgumentNullException(parameterName);
            }
        }

        /// <summary>
        /// True only for Nullable&lt;T&gt; types: int? matches, while int and string do not; a null
        /// type throws through ArgumentNotNull.
        /// </summary>
        private static bool IsNullableType(Type t)
        {
            ArgumentNotNull(t, "t");
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Nullable<>);
        }
    }
}
