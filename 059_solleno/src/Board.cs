/*
 * Fills the search text of board threads that have none. Do runs the initializer and then the
 * database test, and BuildSearchText runs only if both return true. It reads matching rows in
 * batches of up to 1000, strips each row's content and writes the result back row by row. It
 * repeats until a read returns no rows.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace solleno
{
	class Board
	{
		private Initializer _init = null;

		public Board()
		{
		}

		public void Do()
		{
			_init = new Initializer();
			if (_init.Initialize() == true)
				if (_init.TestDatabase() == true)
					BuildSearchText();
		}

		private void BuildSearchText()
		{
			bool dataleft = true;

			// The where clause is what moves the loop forward: updated rows stop matching, so the
			// next read picks up the rest. For 2500 pending rows the reads return 1000, 1000, 500
			// and then 0, which ends the loop.
			string sql = "select top 1000 bt_id, bt_content from McBoardThread where bt_searchText is null ";

			while (dataleft == true)
			{
				using (SqlConnection conn = new SqlConnection(_init.ConnString))
				{
					Console.WriteLine("Reading board contents");
				
					SqlCommand cmd = new SqlCommand(sql, conn);
					SqlDataAdapter adapter = new SqlDataAdapter(cmd);
					DataSet ds = new DataSet();
				
					// Fill opens and closes the closed connection itself, so the connection is
					// opened explicitly only afterwards, for the updates.
					adapter.Fill(ds, "McBoardThread");

					if (ds.Tables[0].Rows.Count > 0)
					{
						conn.Open();

						TABS.MailCarrier.AuxLib.HtmlStripper stripper = new TABS.MailCarrier.AuxLib.HtmlStripper();
					
						foreach (DataRow row in ds.Tables[0].Rows)
						{
							int id = (Int32)row["bt_id"];
							string content = (String)row["bt_content"];

							string searchText = stripper.Strip(content, false, 4000);

							SqlCommand updCmd = new SqlCommand("UPDATE McBoardThread SET bt_searchText=@searchtext WHERE bt_id=@id", conn);
							updCmd.Parameters.Add("@searchtext", SqlDbType.Text);
							updCmd.Parameters.Add("@id", SqlDbType.Int);
						
							updCmd.Parameters["@searchtext"].Value = searchText;
							updCmd.Parameters["@id"].Value = id;

							updCmd.ExecuteNonQuery();

							Console.Write(".");
						}

						Console.WriteLine();
						Console.WriteLine("Writing is complete");
					}
					else dataleft = false;
				}
			}
		}
	}
}
