/*
 * Each method signals a named, machine-wide event so that a separate process waiting on it can
 * reload that protocol's options.
 */
using System.Data.SqlClient;
using System.Threading;
using TABS.MailCarrier.StgBase;
using TABS.MailCarrier.WebSDK;

public class OptionNotifier
{
    public OptionNotifier()
    {
    }

    public static void NotifySmtprOptionChange()
    {
        EventWaitHandle waitHandle = null;
        try {
            // OpenExisting throws when no process has created the event, for instance when the
            // service is not running. The empty catch turns that and any other failure into a
            // silent no-op.
            waitHandle = EventWaitHandle.OpenExisting("Global\\mc7_smtpr_optionchange");
            waitHandle.Set();
        }
        catch { }
    }

    public static void NotifySmtpsOptionChange()
    {
        EventWaitHandle waitHandle = null;
        try {
            waitHandle = EventWaitHandle.OpenExisting("Global\\mc7_smtps_optionchange");
            waitHandle.Set();
        }
        catch { }
    }

    public static void NotifyPop3OptionChange()
    {
        EventWaitHandle waitHandle = null;
        try {
            waitHandle = EventWaitHandle.OpenExisting("Global\\mc7_pop3_optionchange");
            waitHandle.Set();
        }
        catch { }
    }

    public static void NotifyImapOptionChange()
    {
        EventWaitHandle waitHandle = null;
        try {
            waitHandle = EventWaitHandle.OpenExisting("Global\\mc7_imap_optionchange");
            waitHandle.Set();
        }
        catch { }
    }
}
