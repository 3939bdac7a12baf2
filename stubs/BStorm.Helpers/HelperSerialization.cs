// Stand-in for the maker's BStorm.Helpers library (not to be had): its JSON helper, handed on to
// Newtonsoft.Json.
using Newtonsoft.Json;

namespace BStorm.Helpers
{
    public static class HelperSerialization
    {
        public static T JSONDeserialization<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
