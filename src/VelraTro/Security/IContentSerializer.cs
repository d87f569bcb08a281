/*
 * Converts values to strings and back, by generic or runtime Type.
 */
using System;

namespace VelraTro.Security
{
    public interface IContentSerializer
    {
        string Serialize<T>(T value);
        T Deserialize<T>(string value);
        object Deserialize(string value, Type type);
    }
}
