/*
 * Runs the push service loop: every fifth one-second tick it rereads the WebPushApply switch, and
 * while the license flag holds and both VAPID keys exist it compares the notify table's current
 * identity with the last one seen. When the identity has grown, it loads the pending notify rows,
 * subscriptions and rules. Each subscribed user with pending rows who passes MatchNotifyRule gets
 * one thread pool work item, which pushes a summary of the newest message and then deletes that
 * user's rows. The keys are read once at start and shared by all workers, and _jobCountQueued lets
 * Run wait for workers after the exit event or Ctrl+C.
 */
using System;
using System.Threading;
using System.Data;
using System.Data.SqlClient;
using Newtonsoft.Json;

using log4net;

namespace mc7webpush
{
    class CmdWebPush
    {
        /// <summary>
        /// Each loop tick sleeps about one second, so this many ticks is roughly a day; the loop's
        /// own work makes the real interval somewhat longer.
        /// </summary>
        private const int SecondsPerDay = 86400;

        /// <summary>
        /// Named exit event opened at start; it is null when none exists, and then only
        /// Program.forceExit ends the loop.
        /// </summary>
        private EventWaitHandle _evtWait;
        private string _appServerPublicKey = "";
        private string _appServerPrivateKey = "";
        /// <summary>
        /// Number of SendMailNotification calls running; changed with Interlocked from pool threads
        /// and polled by Run before it returns.
        /// </summary>
        private static int _jobCountQueued;

        /// <summary>
        /// Per-user job handed to a pool thread: where to push, the newest message's details, and
        /// the comma-separated mn_id values to delete after sending.
        /// </summary>
        private class WebPushMailParam
        {
            public string Subscription { get; set; }
            public string Email { get; set; }

            // notification parameter
            public string Subject { get; set; }
            public string MsgId { get; set; }
            public string MailFrom { get; set; }
            public DateTime RecvDate { get; set; }
            public int MailCount { get; set; }
            /// <summary>
            /// Built newest first, for example "45,44,41"; WpuMailNotifyListDelete keeps only the
            /// integer parts.
            /// </summary>
            public string NotifyIdList { get; set; }
        }

        /// <summary>
        /// JSON payload shape; property names are lowercase so the serialized keys read ntype,
        /// msgid and so on.
        /// </summary>
        private class WebPushJsonMailParam
        {
            public string ntype { get; set; }
            public string msgid { get; set; }
            public string subject { get; set; }
            public string mailfrom { get; set; }
            public DateTime recvdate { get; set; }
            public int mailcount { get; set; }
        }

        public CmdWebPush()
        {
        }

        public void Run()
        {
            // Caps concurrent SendMailNotification workers at 16 pool threads.
            ThreadPool.SetMinThreads(4, 4);
            ThreadPool.SetMaxThreads(16, 16);

            LogWriter.Initialize();
            ILog log = LogManager.GetLogger(GetType());
            log.Info("------------------------------------------------------------------------------");
            log.Info("Service started");

            // Open event for exit
            OpenEvent4Exit();

            Mcsp mcsp = new Mcsp();
            int loopCount = 0;
            int lastIdentityValue = 0;
            // CheckValidLicense catches nothing, so a database failure here propagates out of Run
            // before the loop starts.
            bool bValidLicense = CheckValidLicense();
            bool bWebPushApply = false;

            // This one connection object is reused by the helpers below, each of which opens and
            // closes it or lets SqlDataAdapter.Fill do so.
            SqlConnection conn = new SqlConnection(Mcsp.ConnString);
            
            try {
                // The key reads have no catch, so a database error here ends Run with an
                // exception.
                conn.Open();

                // Get Web push public key and private key from database
                _appServerPublicKey = mcsp.McGlobalConfigGetValue(conn, "WebPushAppServerPublicKey");
                _appServerPrivateKey = mcsp.McGlobalConfigGetValue(conn, "WebPushAppServerPrivateKey");
            } finally {
                conn.Close();
            }

            if ((_appServerPublicKey.Length > 0) && (_appServerPrivateKey.Length > 0))
            {
                // Old rows are purged only when both keys exist; without keys the loop never
                // processes notifications either.
                RemoveOldMailNotifyList(conn, mcsp);
            } else { 
                log.Warn("Server key for web push does not exist");
            }

            while (true)
            {
                Thread.Sleep(1000);
                loopCount++;

                // test every 5 seconds
                if ((loopCount % 5) == 0)
                {
                    // Rereading the switch on every fifth tick lets push be turned on or off
                    // without restarting the service.
                    bWebPushApply = WebPushApply();

                    if (bValidLicense && bWebPushApply)
                    {
                        if ((_appServerPublicKey.Length > 0) && (_appServerPrivateKey.Length > 0))
                        {
                            // Returns 0 on a database error, which never exceeds a
                            // lastIdentityValue already set, so a failed read just skips this
                            // round.
                            int identityValue = GetMailNotifyIdentityValue(conn, mcsp);
                            // Example: last 40 and current 43 means rows were inserted, so the
                            // lists are loaded; an unchanged 43 skips the scan. Deleting rows does
                            // not lower the identity.
                            if (identityValue > lastIdentityValue)
                            {
                                lastIdentityValue = identityValue;

                                ProcessMailNotification(conn, mcsp);
                            }
                        }
                    }
                }

                // Checked on every tick, so shutdown is noticed within about a second.
                if (ExitEventFired() || Program.forceExit)
                {
                    break;
                }

                // The licence is read at start and again once a day.
                if ((loopCount % SecondsPerDay) == 0)
                {
                    bValidLicense = CheckValidLicense();

                    LogWriter.RemoveOldLogFiles();
                }
            }

            log.Info("Wait for completing work threads");
            // Workers still running decrement the counter when they finish; this waits until it
            // reaches zero.
            while (_jobCountQueued > 0)
            {
                Thread.Sleep(1000);
            }

            log.Info("Service stopped");
        }

        /// <summary>
        /// Reads IDENT_CURRENT of the notify table, opening and closing the shared connection; any
        /// exception is logged and yields 0.
        /// </summary>
        private int GetMailNotifyIdentityValue(SqlConnection conn, Mcsp mcsp)
        {
            int outID = 0;

            try {
                conn.Open();

                outID = mcsp.WpuMailNotifyListGetIdentity(conn);
            } catch (Exception e) {
                LogManager.GetLogger(GetType()).Error("GetIdentityValue:DB " + e.Message);
            } finally {
                conn.Close();
            }

            return outID;
        }

        /// <summary>
        /// Loads the whole notify list, subscription list and rule list at once, then groups notify
        /// rows per subscribed user and queues one push per matching subscription row.
        /// </summary>
        private void ProcessMailNotification(SqlConnection conn, Mcsp mcsp)
        {
            ILog log = LogManager.GetLogger(GetType());
            
            DataSet dsNotification;
            DataSet dsUserSubscription;
            DataSet dsUserNotifyRule;

            // Fill opens the closed shared connection and closes it again; only SqlException is
            // caught, so other failures propagate to Run.
            try {
                dsNotification = mcsp.WpuMailNotifyListSelect(conn);

                dsUserSubscription = mcsp.WpuUserSubscriptionSelect(conn);
                dsUserNotifyRule = mcsp.WpuUserNotifyRuleSelect(conn);
            }
            catch (SqlException e)
            {
                log.Error("ProcessNotification:DB " + e.Message);
                return;
            }

            foreach (DataRow dr in dsUserSubscription.Tables[0].Rows)
            {
                // The subscription query yields one row per subscription, so a user with several
                // subscriptions gets several pushes carrying the same mn_id list.
                Guid du_id = (Guid)dr["du_id"];
                
                // Get notify messge list order by mn_id (DESC)
                DataRow[] fsNotification = dsNotification.Tables[0].Select(String.Format("du_id = '{0}'", du_id), "mn_id DESC");

                // only when there are notification messages and the notification rule matches
                if ((fsNotification.Length != 0) && MatchNotifyRule(dsUserNotifyRule, du_id))
                {
                    WebPushMailParam param = new WebPushMailParam();
                    param.Subscription = (string)dr["ud_subscription"];
                    param.Email = (string)dr["du_email"];
                    // Row 0 has the highest mn_id, so subject, sender and time describe the newest
                    // pending message while MailCount counts all of them.
                    param.Subject = (string)fsNotification[0]["mn_subject"];
                    param.MsgId = ((Guid)fsNotification[0]["mm_id"]).ToString();
                    param.MailFrom = (string)fsNotification[0]["mn_from"];
                    param.RecvDate = (DateTime)fsNotification[0]["mn_rstime"];
                    param.MailCount = fsNotification.Length;

                    param.NotifyIdList = "";
                    foreach (DataRow rowNotification in fsNotification)
                    {
                        if (param.NotifyIdList.Length > 0)
                            param.NotifyIdList += ",";

                        param.NotifyIdList += ((int)rowNotification["mn_id"]).ToString();
                    }

                    // SendMailNotification runs on a pool thread; this loop does not wait for it.
                    ThreadPool.QueueUserWorkItem(new WaitCallback(SendMailNotification), param);
                }

                // Ctrl+C stops queuing further users; work already queued still completes before
                // Run returns.
                if (Program.forceExit)
                    break;
            }

            // Each processing round also purges rows older than seven days, including those of
            // users whose rule kept rejecting them.
            RemoveOldMailNotifyList(conn, mcsp);
        }

        /// <summary>
        /// A user with no rule row, or whose first rule row has ur_flag 1, always matches;
        /// otherwise the time shifted by the rule's offset must fall on an enabled weekday and
        /// inside the begin-end window, both ends inclusive.
        /// </summary>
        private bool MatchNotifyRule(DataSet dsRule, Guid duId)
        {
            DataRow[] fsRule = dsRule.Tables[0].Select(String.Format("du_id = '{0}'", duId));

            // Allow all
            if (fsRule.Length == 0)
                return true;

            DataRow row = fsRule[0];

            if ((int)row["ur_flag"] == 1)
                return true;

            bool bMatch = false;

            // get utcoffset and weekday from rule
            TimeSpan ourUtcOffset = new TimeSpan((long)row["ur_utcoffset"]);
            // ur_utcoffset, ur_begintime and ur_endtime hold TimeSpan ticks; ur_weekday holds one
            // bit per DayOfWeek, with Sunday as bit 0.
            int bitWeekDay = (int)row["ur_weekday"];

            // get now
            DateTime theUtc = DateTime.UtcNow;
            // Example: offset 9 hours and UTC Sunday 23:00 give local Monday 08:00; bit 1<<1=2 is
            // set in mask 62 (Monday to Friday), but with begin 09:00 the time is too early, so
            // the result is false.
            DateTime ourTime = theUtc.AddMinutes(ourUtcOffset.TotalMinutes);

            // variable "bitWeekDay" shows available day of week
            if (((1 << (int)ourTime.DayOfWeek) & bitWeekDay) > 0)
            {
                // Both comparisons must hold, so a window whose begin is later than its end
                // matches no time of day.
                TimeSpan beginTime = new TimeSpan((long)row["ur_begintime"]);
                TimeSpan endTime = new TimeSpan((long)row["ur_endtime"]);

                // compare our current time between available begin time and end time
                if (ourTime.TimeOfDay.CompareTo(beginTime) >= 0)
                {
                    if (ourTime.TimeOfDay.CompareTo(endTime) <= 0)
                    {
                        bMatch = true;
                    }
                }
            }

            return bMatch;
        }

        /// <summary>
        /// Runs on a pool thread: it serializes the payload, pushes it through Notifier with the
        /// shared keys, and then deletes the sent mn_id rows on its own connection.
        /// </summary>
        private void SendMailNotification(Object paramObj)
        {
            // Counted so that Run waits for this worker before it returns.
            Interlocked.Increment(ref _jobCountQueued);

            ILog log = LogManager.GetLogger(GetType());

            WebPushMailParam param = (WebPushMailParam)paramObj;

            WebPushJsonMailParam jsonParam = new WebPushJsonMailParam();
            jsonParam.ntype = "mail";
            jsonParam.msgid = param.MsgId;
            jsonParam.subject = param.Subject;
            jsonParam.mailfrom = param.MailFrom;
            jsonParam.recvdate = param.RecvDate;
            jsonParam.mailcount = param.MailCount;

            // recvdate is written in Json.NET's default ISO 8601 date format.
            string data = JsonConvert.SerializeObject(jsonParam);

            Notifier notifier = new Notifier(_appServerPublicKey, _appServerPrivateKey);

            // Send returns false on any exception instead of throwing, so the delete below runs
            // either way.
            notifier.Send(param.Subscription, data);

            log.Info(String.Format("Send notification to {0}, msg count = {1}", param.Email, param.MailCount));

            Mcsp mcsp = new Mcsp();

            // Each worker uses a new connection, never the one owned by Run.
            using (SqlConnection conn = new SqlConnection(Mcsp.ConnString)) {
                try
                {
                    conn.Open();
                    mcsp.WpuMailNotifyListDelete(conn, param.NotifyIdList);
                }
                catch (SqlException e)
                {
                    log.Error("SendNotification:DB " + e.Message);
                }
            }

            Interlocked.Decrement(ref _jobCountQueued);
        }

        /// <summary>
        /// Deletes notify rows whose receive time lies more than seven date boundaries before the
        /// current UTC date; SQL errors are only logged.
        /// </summary>
        private void RemoveOldMailNotifyList(SqlConnection conn, Mcsp mcsp)
        {
            ILog log = LogManager.GetLogger(GetType());

            try {
                conn.Open();

                mcsp.WpuMailNotifyListDeleteOld(conn);
            } catch (SqlException e) {
                log.Error("RemoveOldMailNotifyList:DB " + e.Message);
            } finally {
                conn.Close();
            }
        }

        /// <summary>
        /// True only when MajAppStateFlagEx is exactly "true"; any other value, empty included,
        /// logs a warning.
        /// </summary>
        private bool CheckValidLicense()
        {
            bool ret = false;

            Mcsp mcsp = new Mcsp();

            using (SqlConnection conn = new SqlConnection(Mcsp.ConnString)) {
                conn.Open();

                string valid = mcsp.McGlobalConfigGetValue(conn, "MajAppStateFlagEx");
                ret = (valid == "true");

                if (!ret)
                    LogManager.GetLogger(GetType()).Warn("Invalid maintenance license");
            }

            return ret;
        }

        /// <summary>
        /// Applies the same exact "true" test to WebPushApply; a database error yields false, which
        /// pauses processing for that round.
        /// </summary>
        private bool WebPushApply()
        {
            bool bWebPushApply = false;

            Mcsp mcsp = new Mcsp();

            using (SqlConnection conn = new SqlConnection(Mcsp.ConnString)) {
                try {
                    conn.Open();

                    string valid = mcsp.McGlobalConfigGetValue(conn, "WebPushApply");
                    bWebPushApply = (valid == "true");
                } catch (SqlException e) {
                    LogManager.GetLogger(GetType()).Error("WebPushApply:DB " + e.Message);
                }
            }

            return bWebPushApply;
        }

        /// <summary>
        /// Opens a named event in the Global namespace so another process in any session can signal
        /// shutdown; the event must already exist, otherwise the handle stays null.
        /// </summary>
        private void OpenEvent4Exit()
        {
            ILog log = LogManager.GetLogger(GetType());

            try
            {
                string eventName = "Global\\Mc7WebPushExit";
                _evtWait = EventWaitHandle.OpenExisting(eventName);
            }
            catch
            {
                log.Info("No exit event opened");
                _evtWait = null;
            }
        }

        private bool ExitEventFired()
        {
            // WaitOne(0) polls the event without blocking.
            return ((_evtWait != null) ? _evtWait.WaitOne(0) : false);
        }
    }

}
