// Stand-in for the OneSignal SDK's MiniJSON: dictionaries, lists and plain values to JSON.
using Newtonsoft.Json;

namespace OneSignalPush.MiniJSON
{
    public static class Json
    {
        public static string Serialize(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }
    }
}
