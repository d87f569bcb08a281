/*
 * Holds one shared, mutable set of JSON serializer settings for web calls.
 */
using Newtonsoft.Json;

namespace VelraTro.Json
{
    public static class Constant
    {
        public static JsonSerializerSettings WebApiSerializerSettings = new JsonSerializerSettings();
    }
}
