/*
 * Creates the model binder to use for one reflected method parameter.
 */
using VelraTro.Security.ModelBinding;
using System.Reflection;

namespace VelraTro.Security
{
    public interface IModelBinderFactory
    {
        IModelBinder CreateBinder(ParameterInfo parameter);
    }
}
