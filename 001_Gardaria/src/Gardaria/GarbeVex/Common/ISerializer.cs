/*
 * Contract for turning objects into strings and back, generically or by runtime Type.
 */
using System;
using System.Collections.Generic;

namespace Gardaria.Commons
{
    public interface ISerializer
    {
        string Serialize<T>(T obj);
        string Serialize(object obj, Type type);
        T Deserialize<T>(string str);
    }
}
