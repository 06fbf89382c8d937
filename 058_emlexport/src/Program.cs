/*
 * Parses the command line into an address, an output folder, a '|'-joined list of mailbox names
 * and optional date bounds. It then runs EmlExporter's Initialize, Impersonate, TestDatabase and
 * Export in that order, stopping at the first step that returns false.
 */
using System;

namespace emlexport
{
  class Program
  {
    static void Main(string[] args)
    {
      // With no arguments, only the usage text is printed.
      if (args.Length < 1)
      {
        System.Console.WriteLine("Usage: emlexport mail_address [dest_folder] [-s][-t][-o][-d][-after YYYY-MM-DD][-until YYYY-MM-DD]");
        System.Console.WriteLine("\tmail_address: e-mail address to export");
        System.Console.WriteLine("\tdest_folder: folder to save eml files to be exported");
        System.Console.WriteLine("\t-s: including messages in spam folder");
        System.Console.WriteLine("\t-t: including messages in trash folder");
        System.Console.WriteLine("\t-o: including messages in sent folder");
        System.Console.WriteLine("\t-d: including messages in draft folder");
        System.Console.WriteLine("\t-after: including messages after the specified date");
        System.Console.WriteLine("\t-until: including messages until the specified date");
        System.Console.WriteLine("Example: emlexport user@domain output -o -d");
        return;
      }

      string mailAddress = "";
      string destFolder = "";
      // The inbox is always included. Each flag appends another name, which ExportMailbox matches
      // by substring.
      string incMboxName = "mcInbox";
      string afterDateStr = "";
      string untilDateStr = "";

      for(int i = 0; i < args.Length; i++)
      {
        string arg = args[i];
        // The first argument is always the address. Any later argument not starting with '-'
        // replaces destFolder, so the last one wins, and dash options not listed in the switch are
        // ignored.
        if(i == 0)
        {
          mailAddress = arg;
        }
        else if(arg[0] != '-')
        {
          destFolder = arg;
        }
        else
        {
          switch(arg.ToLower())
          {
            case "-s":
              incMboxName += "|mcSpam";
              break;
            case "-t":
              incMboxName += "|mcTrash";
              break;
            case "-o":
              incMboxName += "|mcSent";
              break;
            case "-d":
              incMboxName += "|mcTemp";
              break;
            case "-after":
              // The option's value is the next argument, which is consumed here so the loop does
              // not treat it as a folder.
              i++;
              afterDateStr = args[i];
              break;
            case "-until":
              i++;
              untilDateStr = args[i];
              break;
          }
        }
      }

      DateTime? afterDate = ParseDate(afterDateStr);
      DateTime? untilDate = ParseDate(untilDateStr);
      if(untilDate.HasValue)
      {
        // Makes the until date inclusive. "-until D" becomes midnight starting the day after D,
        // and ExportFolderMessage keeps only messages with rsTime below that.
        untilDate = untilDate.Value.AddDays(1);
      }

      EmlExporter exporter = new EmlExporter();
      // Only an Initialize failure is reported here. Impersonate and TestDatabase print their own
      // errors before returning false.
      if(exporter.Initialize())
      {
        if(exporter.Impersonate())
        {
          if (exporter.TestDatabase())
          {
            exporter.Export(mailAddress, destFolder, incMboxName, afterDate, untilDate);
          }
        }
      }
      else
      {
        System.Console.WriteLine("Error: cannot initialize this program.");
      }
    }

    /// <summary>
    /// Returns null for an empty string. A parsed date is taken as local time and converted to UTC.
    /// An unparsable date prints an error and ends the process with exit code 0.
    /// </summary>
    private static DateTime? ParseDate(string dateStr)
    {
      DateTime? ret = null;

      if(dateStr.Length > 0)
      {
        DateTime date;
        if (DateTime.TryParse(dateStr, out date))
        {
          ret = date.ToUniversalTime();
        }
        else
        {
          System.Console.WriteLine("Error: cannot parse the date parameter.");
          System.Environment.Exit(0);
        }
      }

      return ret;
    }
  }
}
