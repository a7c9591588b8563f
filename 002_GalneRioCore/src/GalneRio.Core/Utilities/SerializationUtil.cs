using Newtonsoft.Json;

namespace GalneRio.Core.Utilities
{
    public static class SerializationUtil
    {
        /// <summary>
        /// Serialize an object to a JSON string (a request body)
        /// </summary>
        /// <param name="value">object to serialize</param>
        /// <returns>JSON string</returns>
        public static string SerializeToJSON(object value)
        {
            return JsonConvert.SerializeObject(value, Formatting.None);
        }
    }
}
