using System;

namespace Microsoft.ManagementConsole.MceSnapin
{
    /// <summary>
    /// A mail server's scope node: named after the server, with a Properties verb whose pages
    /// edit the settings the node keeps by name. A server loads them from the database and saves
    /// them back; the base has nothing of its own to load or save.
    /// </summary>
    public class MailSvrNode : ScopeNodeWithStg
    {
        protected Guid _serverId;
        protected string _serverName;
        protected string _serviceName;

        public MailSvrNode(Guid serverId, string serverName, string serviceName)
        {
            _serverId = serverId;
            _serverName = serverName;
            _serviceName = serviceName;
            DisplayName = serverName;
            EnabledStandardVerbs = StandardVerbs.Properties;
        }

        public virtual bool LoadFromDatabase()
        {
            return true;
        }

        public virtual bool UpdateToDatabase()
        {
            return true;
        }
    }
}
