/*
 * Decodes an encoded file parameter with the Filebox SDK and returns the stored path of that file.
 * If decoding fails it returns a message string instead, and if initialization or the database
 * test fails it returns an empty string.
 */
using System;
using System.Web;
using System.Data.SqlClient;
using System.IO;
using TABS.MailCarrier.WebSDK.Filebox;

namespace solleno
{
	class FileboxDownload
	{
		Initializer _init = null;

		/// <summary>
		/// Constructor
		/// </summary>
		public FileboxDownload()
		{
		}

		/// <summary>
		/// 쪽지참조 파일번호에 대한 실제 파일 경로를 return한다.
		/// </summary>
		/// <param name="encParam2"></param>
		/// <returns></returns>
		public string GetFilePath(string encParam2)
		{
			_init = new Initializer();
			Guid uid;
			DateTime regdate;

			if (_init.Initialize() && _init.TestDatabase())
			{
				if (FileboxFile.GetDecodedParam2(encParam2, out uid, out regdate))
				{
					// Only the decoded uid is used to load the file record.
					FileboxFile file = new FileboxFile(uid);
					file.Load();
					return file.Path;
				}
				else
					return "Cannot decode parameter";
			}
			return "";
		}
	}
}
