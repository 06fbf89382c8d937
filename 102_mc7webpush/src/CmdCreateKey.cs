using System;
using WebPush;

namespace mc7webpush
{
    /// <summary>
    /// Makes a new VAPID key pair for the application server and prints it as
    /// "OK publicKey privateKey", the form the web admin's web push page reads.
    /// </summary>
    class CmdCreateKey
    {
        public CmdCreateKey()
        {
        }

        public void CreateKey()
        {
            VapidDetails keys = VapidHelper.GenerateVapidKeys();

            Console.Write("OK {0} {1}", keys.PublicKey, keys.PrivateKey);
        }
    }
}
