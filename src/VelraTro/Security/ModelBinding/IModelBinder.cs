/*
 * Contract for binding a model from string content, or from a stream read with a given encoding,
 * each returning a ModelBindingResult asynchronously.
 */
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace VelraTro.Security.ModelBinding
{
    public interface IModelBinder
    {
        Task<ModelBindingResult> BindModelAsync(string content);
        Task<ModelBindingResult> BindModelAsync(Stream stream, Encoding encoding);
    }
}
