/*
 * Entry point: after loading the connection string from the registry, it runs the command named by
 * the first argument, createkey or webpush.
 */
using System;

using log4net;

namespace mc7webpush
{
	class Program
    {
        public static bool forceExit;

		static void Main(string[] args)
        {
            #region COMMAND
            string cmd = "";
            try {
                for (int i = 0; i < args.Length; i++) {
                    string opt = args[i];

                    if (i == 0)
                    {
                        cmd = opt;
                    }
                    else switch ((string)opt.ToLower()) {
                        // Later arguments are lowercased; -s is accepted and has no effect, and
                        // others are ignored.
                        case "-s":
                            break;
                    }
                }
            }
            catch (Exception ex) {
                Console.WriteLine(ex.Message);
                return;
            }
            #endregion

            // Cancelling the default termination lets Run leave its loop and wait for workers when
            // Ctrl+C is pressed.
            Console.CancelKeyPress += (sender, e) => {
                e.Cancel = true;
                forceExit = true;
            };

            Mcsp.Initialize();

            // An unknown or missing command does nothing.
            switch (cmd) {
                case "createkey":
                    CmdCreateKey ck = new CmdCreateKey();
                    ck.CreateKey();
                    break;
                case "webpush":
                    CmdWebPush wp = new CmdWebPush();
                    wp.Run();
                    break;
            }
        }
    }
}
