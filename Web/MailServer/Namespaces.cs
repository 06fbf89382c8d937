// Namespaces the mail server pages import (MtConfig, SenderQueue, ServiceList) and use nothing from.
namespace TABS.HVTDB { }
namespace TABS.MailCarrier.ServerConfig { }
namespace TABS.MailCarrier.MessageCenter { }
namespace TABS.MailCarrier.WebUI { }
namespace TABS.MailCarrier.Console { }
