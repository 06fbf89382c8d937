/*
 * Command-line entry point that parses positional arguments and switches, then drives the
 * importer. The first two arguments are the address and the eml folder; later arguments not
 * starting with '-' name the mailbox, and the rest are switches. Initialize, Impersonate and
 * TestDatabase run in order, and Import runs only if all three succeed.
 */
using System;

namespace emlimport
{
    class Program
    {
        static void Main(string[] args)
        {
            // Only two arguments are checked; without a third, mbox stays empty and is passed to
            // Import as the mailbox name.
            if (args.Length < 2)
            {
                Console.WriteLine("Usage: emlimport mail_address eml_folder mailbox [-s][-c][-d date][-u]");
                Console.WriteLine("\tmail_address: e-mail address to add mails");
                Console.WriteLine("\teml_folder: folder storing eml files to be imported");
                Console.WriteLine("\tmailbox: name of mailbox to save eml files");
                Console.WriteLine("\t\tspecify one of mcInbox, mcSent, mcTemp, mcSpam, mcTrash,\n\t\tor user's mailbox");
                Console.WriteLine("\t-s: importing eml files in sub folders of eml_folder");
                Console.WriteLine("\t-c: creating new one if the mailbox specified does not exist");
                Console.WriteLine("\t-d: importing eml files that Date field is passed the specified date");
                Console.WriteLine("\t-u: marking mails as unread");
                Console.WriteLine("Example: emlimport user@domain \"c:\\mailbox\\user\" mcInbox");
                Console.WriteLine("         emlimport user@domain \"c:\\mailbox\\user\\sent\" mcSent -s");
                Console.WriteLine("         emlimport user@domain \"c:\\mailbox\\user\\news\" News -s -c");
                Console.WriteLine("         emlimport user@domain \"c:\\mailbox\\abc\\news\" mcInbox -d 2010-3-15 -c -s");
                return;
            }

            // parse parameters
            string mail_address = "";
            string eml_folder = "";
            string mbox = "";
            bool trav_subfolder = false;
            bool create_new = false;
            bool date_pass = false;
            bool markunread = false;
            // Read only when -d is given, since IsPassDate ignores it otherwise.
            DateTime passdate = DateTime.Now;

            try
            {
                int i;
                string param;
                for (i = 0; i < args.Length; i++)
                {
                    param = args[i];
                    if (i == 0)
                    {
                        mail_address = param;
                    }
                    else if (i == 1)
                    {
                        eml_folder = param;
                    }
                    else if (param[0] != '-')
                    {
                        // A later non-switch argument replaces an earlier one, so the last wins.
                        // An empty argument makes param[0] throw, and the catch below prints the
                        // message and exits.
                        mbox = param;
                    }
                    else
                    {
                        // Switches are case-insensitive; unknown ones are ignored.
                        switch (param.ToLower())
                        {
                            case "-s":
                                trav_subfolder = true;
                                break;
                            case "-c":
                                create_new = true;
                                break;
                            case "-u":
                                markunread = true;
                                break;
                            case "-d":
                                date_pass = true;
                                // -d consumes the next argument as its date, parsed with the
                                // current culture, and i++ skips it. When -d is the last argument,
                                // args[i + 1] throws and the catch below ends the program.
                                if (DateTime.TryParse(args[i + 1], out passdate))
                                {
                                    i++;
                                }
                                else
                                {
                                    Console.WriteLine("Error: date format is invalid.");
                                    return;
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return;
            }

            // import
            EmlImporter importer = new EmlImporter();
            if (importer.Initialize())
            {
                // Short-circuits, so the database is only tested once impersonation has succeeded.
                // Each call prints its own error on failure.
                if (importer.Impersonate() && importer.TestDatabase())
                {
                    // The options are copied in after setup but before Import, which reads them.
                    importer.TraverseSubFolder = trav_subfolder;
                    importer.CreateNew = create_new;
                    importer.MarkUnread = markunread;
                    importer.DatePass = date_pass;
                    importer.PassDate = passdate;
                    importer.Import(mail_address, eml_folder, mbox);
                }
            }
            else
            {
                Console.WriteLine("Error: cannot initialize this program.");
            }
        }
    }
}
