/*
 * Deletes a mail account, or a whole domain with all its accounts, from the mail database as a
 * console tool. Each public entry point sets up an Initializer, looks up the user or domain id,
 * and hands a single SqlConnection to private helpers. The message helper deletes mailbox messages
 * in batches of up to 2000 rows, and only then are the account and domain removed through stored
 * procedures. A Ctrl+C handler installed by the constructor sets a shared flag that every loop
 * checks, so an interrupt stops between batches or between users rather than killing the process.
 * The connection is kept closed between calls: helpers that need it open it themselves and close
 * it in finally, so they can be called one after another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;

namespace solleno
{
    class DeleteResource
    {
        /// <summary>
        /// Pairs a user's id with the account name; the account name is used only in the per-user
        /// progress line.
        /// </summary>
        class DelUserInfo
        {
            public Guid duId { get; set; }
            public string account { get; set; }
        }

        /// <summary>
        /// Replaced on every public call, so each deletion run reads its settings afresh.
        /// </summary>
        Initializer _init = null;

        /// <summary>
        /// Written only by the Ctrl+C handler and never reset, so after one interrupt any later
        /// call on the same instance stops after its first delete batch.
        /// </summary>
        private bool _ctrl_break = false;

        /// <summary>
        /// Constructor
        /// </summary>
        public DeleteResource()
        {
            // Setting e.Cancel keeps the process alive so the current batch can finish, and the
            // warning appears only on the first press.
            Console.CancelKeyPress += new ConsoleCancelEventHandler(delegate(object sender, ConsoleCancelEventArgs e)
            { 
                
                if (_ctrl_break == false)
                {
                    Console.ForegroundColor = System.ConsoleColor.Red;
                    Console.WriteLine("\nPlease wait for a moment to exit.");
                    Console.ResetColor();
                }

                e.Cancel = true;
                _ctrl_break = true;
            });
        }

        /// <summary>
        /// 사용자 계정과 관련된 메시지 및 디렉토리를 모두 삭제한다.
        /// </summary>
        /// <param name="mailAddr"></param>
        public void DeleteUser(string mailAddr)
        {
            // A missing or unreachable database skips everything silently, with no message printed
            // here.
            _init = new Initializer();
            if (_init.Initialize() && _init.TestDatabase())
            {
                using (SqlConnection sconn = new SqlConnection(_init.ConnString))
                {
                    ElapedTime timer = new ElapedTime();
                    int nDeleted, nDeletedPerSec;

                    // Guid.Empty means the address was malformed or not found; both cases are
                    // reported as nonexistent.
                    Guid duid = GetUserId(sconn, mailAddr);
                    if (duid != Guid.Empty)
                    {
                        Console.WriteLine("The mail address '{0}' found.", mailAddr);

                        Console.ForegroundColor = System.ConsoleColor.Green;
                        Console.WriteLine("*** Press Ctrl+C to exit safely ***");
                        Console.ResetColor();

                        // 메시지 삭제
                        Console.Write("Deleting messages ");
                        // A false result means a database error, and then the account is left in
                        // place; an interrupt still returns true, which is why the flag is checked
                        // separately.
                        if (DeleteUserMailboxMsg(sconn, duid, out nDeleted, out nDeletedPerSec))
                        {
                            if (_ctrl_break == false)
                            {
                                // GetFormmatedElapsed reports laps: this one covers the time since
                                // the timer was created, and the next covers only the account
                                // delete.
                                Console.WriteLine("completed({0}, {1}, {2}/sec)", nDeleted,
                                    timer.GetFormmatedElapsed(), nDeletedPerSec);

                                // 아이디 삭제
                                Console.Write("Deleting user");
                                DeleteUser(sconn, duid);
                                Console.WriteLine(" completed({0})", timer.GetFormmatedElapsed());
                            }
                            else
                                Console.WriteLine();
                        }
                        Console.WriteLine("Total completion time: {0}", timer.GetFormmatedTotalElapsed());
                    }
                    else
                        Console.WriteLine("The mail address '{0}' doesn't exist.", mailAddr);
                }
            }
        }
        
        /// <summary>
        /// 도메인과 관련된 사용자와 메시지 및 디렉토리, 도메인 설정 정보를 모두 삭제한다.
        /// </summary>
        /// <param name="domain"></param>
        public void DeleteDomain(string domain)
        {
            _init = new Initializer();
            if (_init.Initialize())
            {
                using (SqlConnection sconn = new SqlConnection(_init.ConnString))
                {
                    ElapedTime timer = new ElapedTime();
                    int nDeleted, nDeletedPerSec;

                    Guid dmid;
                    // Null means the domain row is missing; an empty list means the domain exists
                    // with no users, and its settings are still deleted below.
                    List<DelUserInfo> dlist = GetUsersInDomain(sconn, domain, out dmid);
                    if (dlist != null)
                    {
                        Console.WriteLine("The domain '{0}' found.\nNumber of account: {1}", domain, dlist.Count);

                        Console.ForegroundColor = System.ConsoleColor.Green;
                        Console.WriteLine("*** Press Ctrl+C to exit safely ***");
                        Console.ResetColor();

                        int cnt = 1;
                        foreach (var info in dlist)
                        {
                            // 사용자 메시지 삭제
                            Console.Write("{0}. Deleting messages for {1} ", cnt++, info.account);

                            // If a user's messages fail to delete, that user is kept and the loop
                            // moves on to the next one.
                            if (DeleteUserMailboxMsg(sconn, info.duId, out nDeleted, out nDeletedPerSec))                            
                            {
                                if (_ctrl_break == false)
                                {
                                    Console.WriteLine("completed({0}, {1}, {2}/sec)", nDeleted,
                                        timer.GetFormmatedElapsed(), nDeletedPerSec);

                                    // 사용자 계정 삭제
                                    Console.Write("\tDeleting user");
                                    DeleteUser(sconn, info.duId);
                                    Console.WriteLine(" completed({0})", timer.GetFormmatedElapsed());
                                }
                                else
                                    Console.WriteLine();
                            }

                            // Stops before the next user, so an interrupted run never reaches the
                            // domain delete.
                            if (_ctrl_break)
                                break;
                        }

                        // Domain settings go only after every listed user has been processed
                        // without an interrupt.
                        if (_ctrl_break == false)
                        {
                            // 도메인 설정 정보 삭제
                            Console.Write("Deleting domain");
                            DeleteDomain(sconn, dmid);
                            Console.WriteLine(" completed({0})", timer.GetFormmatedElapsed());
                        }

                        Console.WriteLine("Total completion time: {0}", timer.GetFormmatedTotalElapsed());
                    }
                    else
                        Console.WriteLine("The domain '{0}' doesn't exist.", domain);
                }
            }
        }

        /// <summary>
        /// 사용자 Id를 반환한다.
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="mailAddr"></param>
        /// <returns></returns>
        private Guid GetUserId(SqlConnection conn, string mailAddr)
        {
            Guid duid = Guid.Empty;

            string[] tokens = mailAddr.Split(new char[] {'@'});
            if (tokens.Length == 2) // account@domain
            {
                SqlCommand sqlc = new SqlCommand(
                    "SELECT du_id FROM McDomain d, McDomainUser u WHERE d.dm_id=u.dm_id AND d.dm_name=@domain AND u.du_userid=@account",
                    conn);
                {
                    sqlc.Parameters.Add("@domain", SqlDbType.NVarChar);
                    sqlc.Parameters["@domain"].Value = tokens[1];

                    sqlc.Parameters.Add("@account", SqlDbType.NVarChar);
                    sqlc.Parameters["@account"].Value = tokens[0];
                }

                SqlDataAdapter sqlda = new SqlDataAdapter(sqlc);
                DataSet ds = new DataSet();
                // Fill opens and closes the still-closed connection itself, so the connection is
                // closed again before the delete helpers run.
                sqlda.Fill(ds, "McDomainUser");

                // Only the first matching row is used.
                if (ds.Tables[0].Rows.Count > 0)
                    duid = (Guid)ds.Tables[0].Rows[0][0];
            }

            return duid;
        }

        /// <summary>
        /// Users in the domain
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="domain"></param>
        /// <param name="dmId">Domain Id</param>
        /// <returns>mail address list</returns>
        private List<DelUserInfo> GetUsersInDomain(SqlConnection conn, string domain, out Guid dmId)
        {
            // The domain id is fetched first so that a missing domain can be told apart from a
            // domain with no users.
            SqlCommand sqlc = new SqlCommand("SELECT dm_id FROM McDomain WHERE dm_name=@domain", conn);
            {
                sqlc.Parameters.Add("@domain", SqlDbType.NVarChar);
                sqlc.Parameters["@domain"].Value = domain;
            }

            SqlDataAdapter sqlda = new SqlDataAdapter(sqlc);
            DataSet ds = new DataSet();
            sqlda.Fill(ds, "McDomain");

            if (ds.Tables[0].Rows.Count > 0)
                dmId = (Guid)ds.Tables[0].Rows[0][0];
            else
            {
                dmId = Guid.Empty;
                return null;
            }

            List<DelUserInfo> dlist = new List<DelUserInfo>();

            // The users are selected by joining on the domain name rather than by the id found
            // above.
            sqlc = new SqlCommand(
                "SELECT du_id, du_userid FROM McDomain d, McDomainUser u WHERE d.dm_id=u.dm_id AND d.dm_name=@domain",
                conn);
            {
                sqlc.Parameters.Add("@domain", SqlDbType.NVarChar);
                sqlc.Parameters["@domain"].Value = domain;
            }

            sqlda = new SqlDataAdapter(sqlc);
            ds = new DataSet();
            sqlda.Fill(ds, "McDomainUser");

            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                dlist.Add(new DelUserInfo()
                {
                    duId = (Guid)dr[0],
                    account = (string)dr[1]
                });                
            }

            return dlist;
        }

        /// <summary>
        /// User Id에 해당되는 Mailbox 메시지를 모두 삭제한다.
        /// </summary>
        /// <param name="conn">Connection</param>
        /// <param name="duId">User Id</param>
        /// <param name="nDeleted">Deleted Messages</param>
        /// <returns></returns>
        private bool DeleteUserMailboxMsg(SqlConnection conn, Guid duId, out int nDeleted, out int nDeletedPerSec)
        {
            // Runs the batched DELETE until a batch removes no rows, an error occurs, or Ctrl+C is
            // seen. For example, 4500 messages take batches of 2000, 2000, 500 and then 0, which
            // is four round trips. The connection is opened and closed once per batch, so it must
            // be closed on entry.
            bool bRet = true;
            int result = 0;
            bool bopen = true;
            nDeleted = nDeletedPerSec = 0;
            // 개인 계정 혹은 그룹 계정이 속해 있는 도메인 아이디를 이용해서 메시지를 삭제할 수 있다.
            string sqlcmdstr = "DELETE TOP(2000) FROM McMailboxMsg FROM McDomainUser u, McRsMailBox r, McMailboxFolder f, McMailboxMsg m "
                + "WHERE u.du_id=@duid AND u.du_id=r.mb_owner_id AND r.mb_id = f.mb_id AND f.md_id = m.md_id";

            // 콘솔 처리 위치 보관.
            int save_top = Console.CursorTop;
            // The saved cursor position lets each batch overwrite the same progress text in place
            // instead of printing a new line.
            int save_left = Console.CursorLeft;
            ElapedTime timer = new ElapedTime();

            do
            {
                try
                {
                    conn.Open();
                    SqlCommand sqlc = new SqlCommand(sqlcmdstr, conn);
                    {
                        // A timeout of 0 lets a large batch run without a time limit.
                        sqlc.CommandTimeout = 0;
                        sqlc.Parameters.Add("@duid", SqlDbType.UniqueIdentifier);
                        sqlc.Parameters["@duid"].Value = duId;
                    }

                    result = sqlc.ExecuteNonQuery();
                    nDeleted += result; // 삭제된 메시지 건수 합산
                    int nElapsedSec = (int)timer.GetTotalElapsed().TotalSeconds;
                    // Whole seconds are used, so the rate is 0 during the first second; for
                    // example, 4500 rows after 3.7 s gives 3 s and 1500/sec.
                    nDeletedPerSec = nElapsedSec > 0 ? nDeleted / nElapsedSec : 0;

                    // 콘솔 처리.
                    if (_ctrl_break == false)
                        Console.SetCursorPosition(save_left, save_top);
                    Console.Write("{0} deleted({1}, {2}/sec)", nDeleted, timer.GetFormmatedTotalElapsed(), nDeletedPerSec);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("\nError: " + ex.Message);
                    // Clearing bopen ends the loop, even though result may still hold a positive
                    // count from an earlier batch.
                    bopen = false;
                    bRet = false;
                }
                finally
                {
                    conn.Close();
                }
            }
            while (result > 0 && bopen && _ctrl_break == false);
            // The cursor returns to the start of the progress text so the caller's
            // "completed(...)" line overwrites it.
            if (_ctrl_break == false)
                Console.SetCursorPosition(save_left, save_top);

            return bRet;
        }

        /// <summary>
        /// User Id에 해당되는 사용자 계정 및 계정 관련 정보를 모두 삭제한다.
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="duId"></param>
        /// <returns></returns>
        private bool DeleteUser(SqlConnection conn, Guid duId)
        {
            // Any exception is printed and turned into false; the public callers ignore this
            // result.
            bool bRet = false;
            try
            {
                conn.Open();
                // The stored procedure removes the account and its related records, and it runs
                // only after the account's messages are gone.
                SqlCommand sqlc = new SqlCommand("McDomainUserDelete", conn);
                {
                    sqlc.CommandType = CommandType.StoredProcedure;
                    sqlc.CommandTimeout = 0;
                    sqlc.Parameters.Add("@Id", SqlDbType.UniqueIdentifier);
                    sqlc.Parameters["@Id"].Value = duId;

                    sqlc.ExecuteNonQuery();
                }

                bRet = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine("\nError: " + ex.Message);
            }
            finally
            {
                conn.Close();
            }
            return bRet;
        }

        /// <summary>
        /// Domain Id에 해당되는 도메인 설정 정보를 모두 삭제한다.
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="dmId"></param>
        /// <returns></returns>
        private bool DeleteDomain(SqlConnection conn, Guid dmId)
        {
            // Same pattern as the account delete: open, run the procedure with no time limit,
            // print any error, and always close.
            bool bRet = false;
            try
            {
                conn.Open();
                SqlCommand sqlc = new SqlCommand("McDomainDelete", conn);
                {
                    sqlc.CommandType = CommandType.StoredProcedure;
                    sqlc.CommandTimeout = 0;
                    sqlc.Parameters.Add("@Id", SqlDbType.UniqueIdentifier);
                    sqlc.Parameters["@Id"].Value = dmId;

                    sqlc.ExecuteNonQuery();
                }

                bRet = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine("\nError: " + ex.Message);
            }
            finally
            {
                conn.Close();
            }

            return bRet;
        }
    }
}
