/*
 * Sends one push with fixed endpoint, keys and VAPID details, passing VapidDetails directly
 * instead of an options dictionary, and prints the HTTP status code when the push service rejects
 * it.
 */
using System;
using Newtonsoft.Json;
using WebPush;

namespace mc7webpush
{
    class WebPushClientTest
    {
        public void SendNotificationTest()
        {
            string endpoint = @"https://fcm.googleapis.com/fcm/send/YOUR_SUBSCRIPTION_TOKEN";
            string p256dh =  "YOUR_P256DH_KEY";
            string auth  =  "YOUR_AUTH_SECRET";
            string subject = "mailto:example@example.com";
            string publicKey = "YOUR_VAPID_PUBLIC_KEY";
            string privateKey = "YOUR_VAPID_PRIVATE_KEY";

            var pushSubscription = new PushSubscription(endpoint, p256dh, auth);

            var vapidDetails = new VapidDetails(subject, publicKey, privateKey);

            var webPushClient = new WebPushClient();
            try {
                // Only WebPushException is caught; other failures propagate to the caller.
                webPushClient.SendNotification(pushSubscription, "payload", vapidDetails);
            }
            catch (WebPushException exception) {
                Console.WriteLine("Http STATUS code" + exception.StatusCode.ToString());
            }
        }
    }
}
