/*
 * Each attribute names where a request property is sent, and under what name. Query puts it in the
 * URI query, Head in a request header, Body in a form or multipart field, and File in a multipart
 * file part. A property with none of these goes into the query for GET, or into the body, under
 * its own name or its JsonProperty name.
 */
using System;

namespace VelraTro.Security.Model
{
    public abstract class RequestParameterAttribute : Attribute
    {
        protected RequestParameterAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class FileAttribute : RequestParameterAttribute
    {
        public FileAttribute(string name) : base(name) { }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class BodyAttribute : RequestParameterAttribute
    {
        public BodyAttribute(string name) : base(name) { }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class QueryAttribute : RequestParameterAttribute
    {
        public QueryAttribute(string name) : base(name) { }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class HeadAttribute : RequestParameterAttribute
    {
        public HeadAttribute(string name) : base(name) { }
    }
}
