namespace Initializer {

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    internal class Initializer {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Initializer() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Initializer.Initializer", typeof(Initializer).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string CONNSTR_01 {
            get {
                return ResourceManager.GetString("CONNSTR_01", resourceCulture);
            }
        }
        
        internal static string CONNSTR_02 {
            get {
                return ResourceManager.GetString("CONNSTR_02", resourceCulture);
            }
        }
        
        internal static string CONNSTR_03 {
            get {
                return ResourceManager.GetString("CONNSTR_03", resourceCulture);
            }
        }
        
        internal static string CONNSTR_04 {
            get {
                return ResourceManager.GetString("CONNSTR_04", resourceCulture);
            }
        }
        
        internal static string CONNSTR_05 {
            get {
                return ResourceManager.GetString("CONNSTR_05", resourceCulture);
            }
        }
        
        internal static string DB_CONN_FAILED {
            get {
                return ResourceManager.GetString("DB_CONN_FAILED", resourceCulture);
            }
        }
        
        internal static string DB_CONN_SUCC {
            get {
                return ResourceManager.GetString("DB_CONN_SUCC", resourceCulture);
            }
        }
        
        internal static string DB_CONNECTING {
            get {
                return ResourceManager.GetString("DB_CONNECTING", resourceCulture);
            }
        }
        
        internal static string DB_INIT_ERR {
            get {
                return ResourceManager.GetString("DB_INIT_ERR", resourceCulture);
            }
        }
        
        internal static string DB_INIT_EXIT {
            get {
                return ResourceManager.GetString("DB_INIT_EXIT", resourceCulture);
            }
        }
        
        internal static string DB_INIT_MSG {
            get {
                return ResourceManager.GetString("DB_INIT_MSG", resourceCulture);
            }
        }
        
        internal static string DB_INIT_SUCC {
            get {
                return ResourceManager.GetString("DB_INIT_SUCC", resourceCulture);
            }
        }
        
        internal static string DB_MGR_EXP_TITLE {
            get {
                return ResourceManager.GetString("DB_MGR_EXP_TITLE", resourceCulture);
            }
        }
        
        internal static string DB_MGR_TITLE {
            get {
                return ResourceManager.GetString("DB_MGR_TITLE", resourceCulture);
            }
        }
        
        internal static string DB_RENAME_MSG {
            get {
                return ResourceManager.GetString("DB_RENAME_MSG", resourceCulture);
            }
        }
        
        internal static string DB_SCHEMA_01 {
            get {
                return ResourceManager.GetString("DB_SCHEMA_01", resourceCulture);
            }
        }
        
        internal static string DB_SCHEMA_02 {
            get {
                return ResourceManager.GetString("DB_SCHEMA_02", resourceCulture);
            }
        }
        
        internal static string DB_SCHEMA_03 {
            get {
                return ResourceManager.GetString("DB_SCHEMA_03", resourceCulture);
            }
        }
        
        internal static string DB_SCHEMA_04 {
            get {
                return ResourceManager.GetString("DB_SCHEMA_04", resourceCulture);
            }
        }
        
        internal static string DB_SCHEMA_05 {
            get {
                return ResourceManager.GetString("DB_SCHEMA_05", resourceCulture);
            }
        }
        
        internal static string DB_SCHEMA_06 {
            get {
                return ResourceManager.GetString("DB_SCHEMA_06", resourceCulture);
            }
        }
        
        internal static string DB_UPDATE_ERR {
            get {
                return ResourceManager.GetString("DB_UPDATE_ERR", resourceCulture);
            }
        }
        
        internal static string DB_UPDATE_SUCC {
            get {
                return ResourceManager.GetString("DB_UPDATE_SUCC", resourceCulture);
            }
        }
        
        internal static string DB_UPDATING {
            get {
                return ResourceManager.GetString("DB_UPDATING", resourceCulture);
            }
        }
        
        internal static string DBCONN_MGR_TITLE {
            get {
                return ResourceManager.GetString("DBCONN_MGR_TITLE", resourceCulture);
            }
        }
        
        internal static string DBCONN_SUCC {
            get {
                return ResourceManager.GetString("DBCONN_SUCC", resourceCulture);
            }
        }
        
        internal static string DBCONN_TEST_MSG {
            get {
                return ResourceManager.GetString("DBCONN_TEST_MSG", resourceCulture);
            }
        }
        
        internal static string DBNAME_MSG {
            get {
                return ResourceManager.GetString("DBNAME_MSG", resourceCulture);
            }
        }
        
        internal static string DBNAME_TITLE {
            get {
                return ResourceManager.GetString("DBNAME_TITLE", resourceCulture);
            }
        }
        
        internal static string FILEGROUP_ADD_ERR {
            get {
                return ResourceManager.GetString("FILEGROUP_ADD_ERR", resourceCulture);
            }
        }
        
        internal static string FILEGROUP_COPY_CONFIRM_MSG {
            get {
                return ResourceManager.GetString("FILEGROUP_COPY_CONFIRM_MSG", resourceCulture);
            }
        }
        
        internal static string FILEGROUP_COPY_ERR {
            get {
                return ResourceManager.GetString("FILEGROUP_COPY_ERR", resourceCulture);
            }
        }
        
        internal static string FILEGROUP_CPY_MSG {
            get {
                return ResourceManager.GetString("FILEGROUP_CPY_MSG", resourceCulture);
            }
        }
        
        internal static string FILEGROUP_EDIT_ERR {
            get {
                return ResourceManager.GetString("FILEGROUP_EDIT_ERR", resourceCulture);
            }
        }
        
        internal static string FILEGROUP_INIT_ERR {
            get {
                return ResourceManager.GetString("FILEGROUP_INIT_ERR", resourceCulture);
            }
        }
        
        internal static string FILEGROUP_INPUT_TITLE {
            get {
                return ResourceManager.GetString("FILEGROUP_INPUT_TITLE", resourceCulture);
            }
        }
        
        internal static string FILEGROUP_MSG_TITLE {
            get {
                return ResourceManager.GetString("FILEGROUP_MSG_TITLE", resourceCulture);
            }
        }
        
        internal static string FILEGROUP_PATH_ERR {
            get {
                return ResourceManager.GetString("FILEGROUP_PATH_ERR", resourceCulture);
            }
        }
        
        internal static string FILEGROUP_REM_ERR {
            get {
                return ResourceManager.GetString("FILEGROUP_REM_ERR", resourceCulture);
            }
        }
        
        internal static string FILEGROUP_REM_MSG {
            get {
                return ResourceManager.GetString("FILEGROUP_REM_MSG", resourceCulture);
            }
        }
        
        internal static string FILEGROUP_SUCC_MSG {
            get {
                return ResourceManager.GetString("FILEGROUP_SUCC_MSG", resourceCulture);
            }
        }
        
        internal static string FULLTEXT_INIT_MSG {
            get {
                return ResourceManager.GetString("FULLTEXT_INIT_MSG", resourceCulture);
            }
        }
        
        internal static string LATEST_VERSION_MSG {
            get {
                return ResourceManager.GetString("LATEST_VERSION_MSG", resourceCulture);
            }
        }
        
        internal static string MAILSERVER_INIT_MSG {
            get {
                return ResourceManager.GetString("MAILSERVER_INIT_MSG", resourceCulture);
            }
        }
        
        internal static string MIMEMAP_INIT_MSG {
            get {
                return ResourceManager.GetString("MIMEMAP_INIT_MSG", resourceCulture);
            }
        }
        
        internal static string SP_INIT_MSG {
            get {
                return ResourceManager.GetString("SP_INIT_MSG", resourceCulture);
            }
        }
        
        internal static string TABLE_INIT_MSG {
            get {
                return ResourceManager.GetString("TABLE_INIT_MSG", resourceCulture);
            }
        }
        
        internal static string WEB_CONFIG_DBSTR {
            get {
                return ResourceManager.GetString("WEB_CONFIG_DBSTR", resourceCulture);
            }
        }
        
        internal static string DB_VER_ERROR {
            get {
                return ResourceManager.GetString("DB_VER_ERROR", resourceCulture);
            }
        }
    }
}
