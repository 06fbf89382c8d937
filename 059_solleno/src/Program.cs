using System;

namespace solleno
{
	/// <summary>
	/// Runs one maintenance command per start. "makepem -force -xmlresult hosts" is how the
	/// snap-in starts it; in -xmlresult mode stdout holds only the XML.
	/// </summary>
	class Program
	{
		static void Main(string[] args)
		{
			string command = args.Length > 0 ? args[0].ToLower() : "";
			if (command == "makepem")
			{
				bool force = false, xmlResult = false;
				string hosts = "";
				for (int n = 1; n < args.Length; n++)
				{
					if (args[n].ToLower() == "-force")
						force = true;
					else if (args[n].ToLower() == "-xmlresult")
						xmlResult = true;
					else
						hosts = args[n];
				}
				new MakePem().Make(force, xmlResult, hosts);
			}
			else if (command == "board" && args.Length == 1)
				new Board().Do();
			else if (command == "filebox" && args.Length == 2)
				Console.WriteLine(new FileboxDownload().GetFilePath(args[1]));
			else if (command == "netversion" && args.Length == 1)
				new NetVersion().PrintVersion();
			else if (command == "copymailbox" && args.Length == 3)
				new CopyUsersMailbox().Do(args[1], args[2]);
			else if (command == "deleteuser" && args.Length == 2)
				new DeleteResource().DeleteUser(args[1]);
			else if (command == "deletedomain" && args.Length == 2)
				new DeleteResource().DeleteDomain(args[1]);
			else if (command == "copystorage" && args.Length == 3)
				new CopyStorage().CopyDomainResource(args[1], args[2]);
			else
			{
				Console.WriteLine("Usage: solleno command [arguments]");
				Console.WriteLine("  makepem [-force] [-xmlresult] [\"host1;host2\"]  PEM files of the servers' certificates");
				Console.WriteLine("  board                              fill the search text of board threads");
				Console.WriteLine("  filebox encoded_parameter          the file path of a filebox download");
				Console.WriteLine("  netversion                         the installed .NET Framework versions");
				Console.WriteLine("  copymailbox user_list_file dest    copy the messages of the listed accounts");
				Console.WriteLine("  deleteuser mail_address            delete an account and its messages");
				Console.WriteLine("  deletedomain domain                delete a domain with its accounts");
				Console.WriteLine("  copystorage domain dest            copy a domain's stored files");
			}
		}
	}
}
