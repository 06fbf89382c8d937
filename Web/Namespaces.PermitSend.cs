// Namespaces the send permission pages import (Confirmer, ConfirmerList, Settings, List) and use nothing from.
namespace TABS.MailCarrier.McUtil { }
namespace TABS.MailCarrier.WebSDK.Attendance { }
namespace TABS.MailCarrier.DataLayers { }
namespace TABS.MailCarrier.Config { }
namespace TABS.Mce7 { }
namespace TABS.Schemas.SP { }
namespace TABS.CommonDB { }
namespace Microsoft.ApplicationBlocks.Data { }
