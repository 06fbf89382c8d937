// The maker's namespaces that the report and log pages import but take nothing from; declared
// here so that their using lines resolve.
namespace TABS.MailCarrier.Stg { }
namespace TABS.MailCarrier.StgWeb { }
namespace TABS.MailCarrier.SiteMes { }
namespace TABS.Web { }
namespace TABS.Resources { }
