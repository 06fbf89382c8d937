/*
 * Sends one Web Push message to a browser subscription using the VAPID key pair the notifier was
 * built with, and reports success as a bool.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using WebPush;

namespace mc7webpush
{
	class Notifier
	{
        /// <summary>
        /// 604,800 seconds, or seven days, passed as the push TTL.
        /// </summary>
        const int DefaultTTL = 7 * 24 * 60 * 60;

        string _pubilcKey;
        string _privateKey;

        public Notifier(string pubilcKey, string privateKey)
        {
            _pubilcKey = pubilcKey;
            _privateKey = privateKey;
        }

        public bool Send(string subscription, string sendData) {
            bool ret = false;

            try {
                // The subscription is the browser's JSON form, with endpoint, keys.p256dh and
                // keys.auth.
                Subscription sub = JsonConvert.DeserializeObject<Subscription>(subscription);

                var pushSubscription = new WebPush.PushSubscription(sub.endpoint, sub.keys.p256dh, sub.keys.auth);
                var vapidDetails = new WebPush.VapidDetails("mailto:support@mailservice.example", _pubilcKey, _privateKey);
 
                Dictionary<string, object> options = new Dictionary<string, object>();
                options["vapidDetails"] = vapidDetails;
                options["TTL"] = DefaultTTL;
                  
                var webPushClient = new WebPushClient();

                // Any exception, such as a malformed subscription string or a push service error,
                // makes Send return false.
                webPushClient.SendNotification(pushSubscription, sendData, options);

                ret = true;
            } catch (Exception) {
                ret = false;
            }
            return ret;
        }
	}
}
