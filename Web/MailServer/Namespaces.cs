// The maker's namespaces that the report and log pages import but take nothing from; declared
// here so that their using lines resolve.
namespace TABS.MailCarrier.Stg { }
namespace TABS.MailCarrier.StgWeb { }
namespace TABS.MailCarrier.SiteMes { }
namespace TABS.Web { }
namespace TABS.Resources { }
// Namespaces the mail server pages import (MtConfig, SenderQueue, ServiceList) and use nothing from.
namespace TABS.HVTDB { }
namespace TABS.MailCarrier.ServerConfig { }
namespace TABS.MailCarrier.MessageCenter { }
namespace TABS.MailCarrier.WebUI { }
namespace TABS.MailCarrier.Console { }
