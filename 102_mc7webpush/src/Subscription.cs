/*
 * Mirrors the browser push subscription JSON so Json.NET can fill it by matching the lowercase
 * property names.
 */
using Newtonsoft.Json;

namespace mc7webpush
{
    class Keys
    {
        public string p256dh { get; set; }
        public string auth { get; set; }
    }

    class Subscription
    {
        public string endpoint { get; set; }
        public long? expirationTime { get; set; }
        public Keys keys { get; set; }
    }
}
