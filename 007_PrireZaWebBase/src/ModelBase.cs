/*
 * Two contracts for building objects by type and fetching them by key.
 */
using System;

namespace PrireZa.Web.Base
{
    public interface ICMModel
    {
        object Create(Type modelType);
        object Get(object key, Type modelType);
    }
    public interface IModel
    {
        object Create(Type modelType);
        object Get(object key);
    }
}
