/*
 * Holds a request's deserialized content and error messages; it counts as successful exactly when
 * Errors holds no entries.
 */
using System.Linq;
using Newtonsoft.Json;
using Starborne.WebCore.Common.ResponseModels;

namespace Starborne.Client.Assets.Code.WebCore
{
    public class WebCoreResponse<T>
    {
        public string[] Errors { get; set; }
        public T Content { get; set; }

        public bool IsSuccess
        {
            get
            {
                return Errors.Any() == false;
            }
        }
    }
}
