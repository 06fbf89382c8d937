/*
 * Static ADO.NET helpers that read and write confirmation rules (dbo.PsConfirmRule) and each
 * rule's sender list (dbo.PsConfirmRuleSender) with parameterised SQL. The select methods return a
 * DataSet whose single table is named after the table queried. The write methods take an optional
 * transaction and execute at once. A rule's cr_id is joined to dbo.McDomainUser.du_id, so each
 * rule is keyed by the id of the domain user it belongs to.
 */
using System.Data;
using System.Data.SqlClient;
using System;


public class McspPs
{
    public McspPs()
    {
    }

	/// <summary>
	/// Lists a domain's rules sorted by the owning user's display name. A rule with no matching
	/// McDomainUser row is left out by the inner join.
	/// </summary>
	public static DataSet PsConfirmRuleSelectByDmId(SqlConnection connection, Guid domainId)
	{
		string queryStr = @"
SELECT cr_id, cr_name, cr_modify, du_userid, du_name FROM dbo.PsConfirmRule c, dbo.McDomainUser u WHERE c.cr_id=u.du_id AND c.dm_id=@DomainId ORDER BY du_name";

		SqlCommand command = new SqlCommand(queryStr, connection);
        command.Parameters.Add("@DomainId", SqlDbType.UniqueIdentifier);

		command.Parameters["@DomainId"].Value = domainId;

		SqlDataAdapter dataAdapter = new SqlDataAdapter(command);
		DataSet retDataSet = new DataSet();
		// Fill opens and closes the connection itself when it is closed, so callers need not open
		// it for reads.
		dataAdapter.Fill(retDataSet, "PsConfirmRule");

		return retDataSet;
	}

	/// <summary>
	/// Returns zero or one row, and du_id repeats cr_id because of the join.
	/// </summary>
	public static DataSet PsConfirmRuleSelectById(SqlConnection connection, Guid crId)
	{
		string queryStr =
			@"SELECT cr_id, cr_name, du_id, du_userid, du_name FROM dbo.PsConfirmRule c, dbo.McDomainUser u WHERE c.cr_id=u.du_id AND cr_id=@crId";

		SqlCommand command = new SqlCommand(queryStr, connection);
		command.Parameters.Add("@crId", SqlDbType.UniqueIdentifier);
		command.Parameters["@crId"].Value = crId;

		SqlDataAdapter dataAdapter = new SqlDataAdapter(command);
		DataSet retDataSet = new DataSet();
		dataAdapter.Fill(retDataSet, "PsConfirmRule");

		return retDataSet;
	}

	/// <summary>
	/// Both the create and modify timestamps come from the database server's clock. The command
	/// needs a connection that is already open.
	/// </summary>
	public static void PsConfirmRuleInsert(SqlConnection connection, SqlTransaction tran, Guid dmId, Guid crId, string crName)
	{
		string queryStr =
			@"INSERT INTO dbo.PsConfirmRule (dm_id, cr_id, cr_name, cr_create, cr_modify) VALUES (@dmId, @crId, @crName, GETDATE(), GETDATE())";

		SqlCommand command = new SqlCommand(queryStr, connection);
		command.Parameters.Add("@dmId", SqlDbType.UniqueIdentifier);
		command.Parameters.Add("@crId", SqlDbType.UniqueIdentifier);
		command.Parameters.Add("@crName", SqlDbType.NVarChar);

		command.Parameters["@dmId"].Value = dmId;
		command.Parameters["@crId"].Value = crId;
		command.Parameters["@crName"].Value = crName;

		// When the connection has a pending local transaction, that same transaction must be
		// attached or SqlClient refuses to run the command. Pass null only when no transaction is
		// open.
		if (tran != null)
		{
			command.Transaction = tran;
		}

        command.ExecuteNonQuery();
	}

	/// <summary>
	/// Renames the rule and refreshes cr_modify. An unknown crId updates nothing and raises no
	/// error.
	/// </summary>
	public static void PsConfirmRuleUpdate(SqlConnection connection, SqlTransaction tran, Guid crId, string crName)
	{
		string queryStr =
			@"UPDATE dbo.PsConfirmRule SET cr_name=@crName, cr_modify=GETDATE() WHERE cr_id=@crId";

		SqlCommand command = new SqlCommand(queryStr, connection);
		command.Parameters.Add("@crId", SqlDbType.UniqueIdentifier);
		command.Parameters.Add("@crName", SqlDbType.NVarChar);

		command.Parameters["@crId"].Value = crId;
		command.Parameters["@crName"].Value = crName;

		if (tran != null)
		{
			command.Transaction = tran;
		}

		command.ExecuteNonQuery();
	}

	/// <summary>
	/// Removes only the rule row. Its sender rows are removed separately by
	/// PsConfirmRuleSenderDelete.
	/// </summary>
	public static void PsConfirmRuleDelete(SqlConnection connection, SqlTransaction tran, Guid crId)
	{
		string queryStr =
			@"DELETE dbo.PsConfirmRule WHERE cr_id=@crId";

		SqlCommand command = new SqlCommand(queryStr, connection);
		command.Parameters.Add("@crId", SqlDbType.UniqueIdentifier);
		command.Parameters["@crId"].Value = crId;

		if (tran != null)
		{
			command.Transaction = tran;
		}

		command.ExecuteNonQuery();
	}

	public static DataSet PsConfirmRuleSenderSelectByCrId(SqlConnection connection, Guid crId)
	{
		string queryStr =
            @"SELECT cr_senderid, cr_sendername FROM dbo.PsConfirmRuleSender WHERE cr_id=@CrId ORDER BY cr_sendername";

		SqlCommand command = new SqlCommand(queryStr, connection);
		command.Parameters.Add("@CrId", SqlDbType.UniqueIdentifier);
		command.Parameters["@CrId"].Value = crId;

		SqlDataAdapter dataAdapter = new SqlDataAdapter(command);
		DataSet retDataSet = new DataSet();
		dataAdapter.Fill(retDataSet, "PsConfirmRuleSender");

		return retDataSet;
	}

	/// <summary>
	/// Deletes every sender row of the rule at once. There is no per-sender delete, so changing the
	/// list means deleting it all and inserting each entry again with PsConfirmRuleSenderInsert.
	/// </summary>
	public static void PsConfirmRuleSenderDelete(SqlConnection connection, SqlTransaction tran, Guid crId)
	{
		string queryStr =
			@"DELETE dbo.PsConfirmRuleSender WHERE cr_id=@crId";

		SqlCommand command = new SqlCommand(queryStr, connection);
		command.Parameters.Add("@crId", SqlDbType.UniqueIdentifier);
		command.Parameters["@crId"].Value = crId;

		if (tran != null)
		{
			command.Transaction = tran;
		}

		command.ExecuteNonQuery();
	}

	public static void PsConfirmRuleSenderInsert(SqlConnection connection, SqlTransaction tran, Guid crId, Guid senderId, string senderName)
	{
		string queryStr =
			@"INSERT INTO dbo.PsConfirmRuleSender (cr_id, cr_senderid, cr_sendername) VALUES(@crId, @senderId, @senderName)";

		SqlCommand command = new SqlCommand(queryStr, connection);
		command.Parameters.Add("@crId", SqlDbType.UniqueIdentifier);
		command.Parameters.Add("@senderId", SqlDbType.UniqueIdentifier);
		command.Parameters.Add("@senderName", SqlDbType.NVarChar);

		command.Parameters["@crId"].Value = crId;
		command.Parameters["@senderId"].Value = senderId;
		command.Parameters["@senderName"].Value = senderName;

		if (tran != null)
		{
			command.Transaction = tran;
		}

        command.ExecuteNonQuery();
	}
}
