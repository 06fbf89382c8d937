CREATE TABLE [dbo].[McGlobalConfig] (
	[gc_attrname] [nvarchar] (64) NOT NULL ,
	[gc_attrvalue] [nvarchar] (1024) NULL ,
	CONSTRAINT [PK_McGlobalConfig] PRIMARY KEY CLUSTERED ([gc_attrname]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McFileGroup] (
	[fg_id] [uniqueidentifier] NOT NULL ,
	[fg_type] [int] NOT NULL ,
	[fg_name] [nvarchar] (64) NOT NULL ,
	[fg_path] [nvarchar] (256) NOT NULL ,
	[fg_weight] [int] NOT NULL CONSTRAINT [DF_McFileGroup_fg_weight] DEFAULT (100),
	CONSTRAINT [PK_McFileGroup] PRIMARY KEY CLUSTERED ([fg_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McMimeMap] (
	[mm_ext] [nvarchar] (32) NOT NULL ,
	[mm_mime] [nvarchar] (128) NOT NULL ,
	CONSTRAINT [PK_McMimeMap] PRIMARY KEY CLUSTERED ([mm_ext]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McDomain] (
	[dm_id] [uniqueidentifier] NOT NULL ,
	[dm_name] [nvarchar] (128) NOT NULL ,
	[dm_desc] [nvarchar] (256) NULL ,
	CONSTRAINT [PK_McDomain] PRIMARY KEY CLUSTERED ([dm_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McDomainUser] (
	[du_id] [uniqueidentifier] NOT NULL ,
	[dm_id] [uniqueidentifier] NOT NULL ,
	[du_userId] [nvarchar] (64) NOT NULL ,
	[du_name] [nvarchar] (128) NULL ,
	[du_password] [nvarchar] (256) NULL ,
	[du_status] [int] NOT NULL CONSTRAINT [DF_McDomainUser_du_status] DEFAULT (0),
	[du_forwardFlag] [int] NOT NULL CONSTRAINT [DF_McDomainUser_du_forwardFlag] DEFAULT (0),
	[du_forwardList] [ntext] NULL ,
	[du_maxMbox] [bigint] NOT NULL CONSTRAINT [DF_McDomainUser_du_maxMbox] DEFAULT (0),
	[du_spamFlag] [int] NOT NULL CONSTRAINT [DF_McDomainUser_du_spamFlag] DEFAULT (0),
	[du_serviceFlag] [int] NOT NULL CONSTRAINT [DF_McDomainUser_du_serviceFlag] DEFAULT (0),
	[du_maxFbox] [bigint] NOT NULL CONSTRAINT [DF_McDomainUser_du_maxFbox] DEFAULT (0),
	[du_etcflag] [int] NOT NULL CONSTRAINT [DF_McDomainUser_du_etcflag] DEFAULT (0),
	CONSTRAINT [PK_McDomainUser] PRIMARY KEY CLUSTERED ([du_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE UNIQUE INDEX [IX_McDomainUser_userId] ON [dbo].[McDomainUser] ([dm_id], [du_userId])
GO
CREATE TABLE [dbo].[McAccessGroup] (
	[ag_id] [uniqueidentifier] NOT NULL ,
	[dm_id] [uniqueidentifier] NOT NULL ,
	[ag_name] [nvarchar] (128) NOT NULL ,
	[ag_type] [int] NOT NULL ,
	CONSTRAINT [PK_McAccessGroup] PRIMARY KEY CLUSTERED ([ag_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McAccessGroupUser] (
	[ag_id] [uniqueidentifier] NOT NULL ,
	[du_id] [uniqueidentifier] NOT NULL ,
	CONSTRAINT [PK_McAccessGroupUser] PRIMARY KEY CLUSTERED ([ag_id], [du_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McRsAddressBook] (
	[ab_id] [uniqueidentifier] NOT NULL ,
	[ab_owner_id] [uniqueidentifier] NOT NULL ,
	[ab_name] [nvarchar] (128) NOT NULL ,
	[ab_desc] [nvarchar] (256) NULL ,
	[ab_order] [int] NOT NULL ,
	CONSTRAINT [PK_McRsAddressBook] PRIMARY KEY CLUSTERED ([ab_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McRsFilebox] (
	[fb_id] [uniqueidentifier] NOT NULL ,
	[fb_owner_id] [uniqueidentifier] NOT NULL ,
	[fb_name] [nvarchar] (128) NOT NULL ,
	[fb_desc] [nvarchar] (256) NULL ,
	[fb_order] [int] NOT NULL ,
	[fb_maxSize] [bigint] NOT NULL ,
	[fb_flag] [int] NOT NULL ,
	[fb_password] [nvarchar] (256) NULL ,
	[fb_usedSize] [bigint] NOT NULL ,
	CONSTRAINT [PK_McRsFilebox] PRIMARY KEY CLUSTERED ([fb_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McRsCalendar] (
	[cl_id] [uniqueidentifier] NOT NULL ,
	[cl_owner_id] [uniqueidentifier] NOT NULL ,
	[cl_name] [nvarchar] (128) NOT NULL ,
	[cl_desc] [nvarchar] (256) NULL ,
	[cl_order] [int] NOT NULL ,
	CONSTRAINT [PK_McRsCalendar] PRIMARY KEY CLUSTERED ([cl_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McRsMailBox] (
	[mb_id] [uniqueidentifier] NOT NULL ,
	[mb_owner_id] [uniqueidentifier] NOT NULL ,
	[mb_name] [nvarchar] (128) NOT NULL ,
	[mb_desc] [nvarchar] (256) NULL ,
	[mb_resourceType] [int] NOT NULL ,
	[mb_order] [int] NOT NULL ,
	[mb_usedSize] [bigint] NOT NULL ,
	CONSTRAINT [PK_McRsMailBox] PRIMARY KEY CLUSTERED ([mb_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McResourceDomainUser] (
	[du_id] [uniqueidentifier] NOT NULL ,
	[rs_id] [uniqueidentifier] NOT NULL ,
	[rd_rights] [int] NOT NULL ,
	CONSTRAINT [PK_McResourceDomainUser] PRIMARY KEY CLUSTERED ([du_id], [rs_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McMailboxFolder] (
	[md_id] [uniqueidentifier] NOT NULL ,
	[mb_id] [uniqueidentifier] NOT NULL ,
	[md_name] [nvarchar] (128) NOT NULL ,
	[md_parent] [uniqueidentifier] NOT NULL ,
	CONSTRAINT [PK_McMailboxFolder] PRIMARY KEY CLUSTERED ([md_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McMailboxMsg] (
	[mm_id] [uniqueidentifier] NOT NULL ,
	[md_id] [uniqueidentifier] NOT NULL ,
	[fg_id] [uniqueidentifier] NOT NULL ,
	[mm_subject] [nvarchar] (512) NOT NULL ,
	[mm_fromName] [nvarchar] (256) NOT NULL ,
	[mm_fromAddr] [nvarchar] (256) NOT NULL ,
	[mm_sentTo] [ntext] NOT NULL ,
	[mm_sentTime] [datetime] NOT NULL ,
	[mm_rsTime] [datetime] NOT NULL ,
	[mm_size] [bigint] NOT NULL ,
	[mm_newFlag] [int] NOT NULL ,
	[mm_actionFlag] [int] NOT NULL ,
	[mm_searchText] [ntext] NULL ,
	CONSTRAINT [PK_McMailBoxMsg] PRIMARY KEY CLUSTERED ([mm_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McFileBoxFile] (
	[fl_id] [uniqueidentifier] NOT NULL ,
	[fg_id] [uniqueidentifier] NOT NULL ,
	[fl_name] [nvarchar] (256) NOT NULL ,
	[fl_creatorName] [nvarchar] (128) NOT NULL ,
	[fl_createTime] [datetime] NOT NULL ,
	[fd_id] [uniqueidentifier] NULL ,
	CONSTRAINT [PK_McFileBoxFile] PRIMARY KEY CLUSTERED ([fl_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McBoardFile] (
	[bf_id] [uniqueidentifier] NOT NULL ,
	[fg_id] [uniqueidentifier] NOT NULL ,
	[bf_name] [nvarchar] (256) NOT NULL ,
	[bt_id] [int] NULL ,
	CONSTRAINT [PK_McBoardFile] PRIMARY KEY CLUSTERED ([bf_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[ApvFile] (
	[apf_id] [uniqueidentifier] NOT NULL ,
	[fg_id] [uniqueidentifier] NOT NULL ,
	[apf_name] [nvarchar] (256) NOT NULL ,
	[apf_owner] [nvarchar] (128) NOT NULL ,
	[apd_id] [uniqueidentifier] NULL ,
	CONSTRAINT [PK_ApvFile] PRIMARY KEY CLUSTERED ([apf_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McFileDeleted] (
	[f_id] [uniqueidentifier] NOT NULL ,
	CONSTRAINT [PK_McFileDeleted] PRIMARY KEY CLUSTERED ([f_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McFileBoxFolder] (
	[fd_id] [uniqueidentifier] NOT NULL ,
	[fb_id] [uniqueidentifier] NOT NULL ,
	[fd_name] [nvarchar] (128) NOT NULL ,
	[fd_parent] [uniqueidentifier] NOT NULL ,
	CONSTRAINT [PK_McFileBoxFolder] PRIMARY KEY CLUSTERED ([fd_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McRsBoard] (
	[b_id] [uniqueidentifier] NOT NULL ,
	[b_owner_id] [uniqueidentifier] NOT NULL ,
	[b_name] [nvarchar] (128) NOT NULL ,
	CONSTRAINT [PK_McRsBoard] PRIMARY KEY CLUSTERED ([b_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McBoardThread] (
	[bt_id] [int] IDENTITY (1, 1) NOT NULL ,
	[b_id] [uniqueidentifier] NOT NULL ,
	[bt_subject] [nvarchar] (512) NOT NULL ,
	[bt_content] [ntext] NOT NULL ,
	[bt_searchText] [ntext] NULL ,
	CONSTRAINT [PK_McBoardThread] PRIMARY KEY CLUSTERED ([bt_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[ApvDocument] (
	[apd_id] [uniqueidentifier] NOT NULL ,
	[dm_id] [uniqueidentifier] NOT NULL ,
	[apd_title] [nvarchar] (512) NOT NULL ,
	CONSTRAINT [PK_ApvDocument] PRIMARY KEY CLUSTERED ([apd_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McSmtpR] (
	[sr_id] [uniqueidentifier] NOT NULL ,
	[sr_name] [nvarchar] (128) NOT NULL ,
	[sr_status] [int] NOT NULL CONSTRAINT [DF_McSmtpR_sr_status] DEFAULT (0),
	[sr_reqflag] [int] NOT NULL CONSTRAINT [DF_McSmtpR_sr_reqflag] DEFAULT (0),
	[sr_ssl_certname] [nvarchar] (1024) NULL ,
	[sr_ip] [nvarchar] (64) NOT NULL CONSTRAINT [DF_McSmtpR_sr_ip] DEFAULT (''),
	[sr_port] [int] NOT NULL CONSTRAINT [DF_McSmtpR_sr_port] DEFAULT (25),
	[sr_dnsIp1] [nvarchar] (64) NOT NULL CONSTRAINT [DF_McSmtpR_sr_dnsIp1] DEFAULT (''),
	[sr_dnsIp2] [nvarchar] (64) NOT NULL CONSTRAINT [DF_McSmtpR_sr_dnsIp2] DEFAULT (''),
	[sr_authType] [int] NOT NULL CONSTRAINT [DF_McSmtpR_sr_authType] DEFAULT (3),
	[sr_listenType] [int] NOT NULL CONSTRAINT [DF_McSmtpR_sr_listenType] DEFAULT (0),
	[sr_listenAllowIps] [ntext] NOT NULL CONSTRAINT [DF_McSmtpR_sr_listenAllowIps] DEFAULT (''),
	[sr_listenDenyIps] [ntext] NOT NULL CONSTRAINT [DF_McSmtpR_sr_listenDenyIps] DEFAULT (''),
	[sr_relayType] [int] NOT NULL CONSTRAINT [DF_McSmtpR_sr_relayType] DEFAULT (1),
	[sr_relayAllowIps] [ntext] NOT NULL CONSTRAINT [DF_McSmtpR_sr_relayAllowIps] DEFAULT (''),
	[sr_relayDenyIps] [ntext] NOT NULL CONSTRAINT [DF_McSmtpR_sr_relayDenyIps] DEFAULT (''),
	[sr_uselock] [int] NOT NULL CONSTRAINT [DF_McSmtpR_sr_uselock] DEFAULT (0),
	[sr_locktime] [int] NOT NULL CONSTRAINT [DF_McSmtpR_sr_locktime] DEFAULT (600),
	[sr_lockfail] [int] NOT NULL CONSTRAINT [DF_McSmtpR_sr_lockfail] DEFAULT (5),
	[sr_intranet] [int] NOT NULL CONSTRAINT [DF_McSmtpR_sr_intranet] DEFAULT (0),
	[sr_intranet_ips] [ntext] NOT NULL CONSTRAINT [DF_McSmtpR_sr_intranet_ips] DEFAULT (''),
	[sr_etcflag] [int] NOT NULL CONSTRAINT [DF_McSmtpR_sr_etcflag] DEFAULT (1),
	CONSTRAINT [PK_McSmtpR] PRIMARY KEY CLUSTERED ([sr_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McPop3] (
	[p3_id] [uniqueidentifier] NOT NULL ,
	[p3_name] [nvarchar] (128) NOT NULL ,
	[p3_status] [int] NOT NULL CONSTRAINT [DF_McPop3_p3_status] DEFAULT (0),
	[p3_ssl_certname] [nvarchar] (1024) NULL ,
	CONSTRAINT [PK_McPop3] PRIMARY KEY CLUSTERED ([p3_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McImap] (
	[im_id] [uniqueidentifier] NOT NULL ,
	[im_name] [nvarchar] (128) NOT NULL ,
	[im_status] [int] NOT NULL CONSTRAINT [DF_McImap_im_status] DEFAULT (0),
	[im_ssl_certname] [nvarchar] (1024) NULL ,
	CONSTRAINT [PK_McImap] PRIMARY KEY CLUSTERED ([im_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
ALTER TABLE [dbo].[McDomain] ADD [dm_default] [int] NOT NULL CONSTRAINT [DF_McDomain_dm_default] DEFAULT (0)
GO
ALTER TABLE [dbo].[McDomain] ADD [dm_maxuser] [int] NOT NULL CONSTRAINT [DF_McDomain_dm_maxuser] DEFAULT (-1)
GO
ALTER TABLE [dbo].[McDomain] ADD [dm_maxmbox] [bigint] NOT NULL CONSTRAINT [DF_McDomain_dm_maxmbox] DEFAULT (-1)
GO
ALTER TABLE [dbo].[McDomain] ADD [dm_maxfbox] [bigint] NOT NULL CONSTRAINT [DF_McDomain_dm_maxfbox] DEFAULT (-1)
GO
ALTER TABLE [dbo].[McDomain] ADD [dm_maxboard] [bigint] NOT NULL CONSTRAINT [DF_McDomain_dm_maxboard] DEFAULT (-1)
GO
ALTER TABLE [dbo].[McDomain] ADD [dm_maxsenddaily] [int] NOT NULL CONSTRAINT [DF_McDomain_dm_maxsenddaily] DEFAULT (-1)
GO
ALTER TABLE [dbo].[McDomain] ADD [dm_flag] [int] NULL
GO
CREATE TABLE [dbo].[McAdminAccessLog] (
	[al_id] [uniqueidentifier] NOT NULL ,
	[al_time] [datetime] NOT NULL ,
	[al_ip] [nvarchar] (64) NULL ,
	[al_loginaddr] [nvarchar] (256) NULL ,
	[al_operation] [int] NOT NULL ,
	[al_desc] [nvarchar] (512) NULL ,
	CONSTRAINT [PK_McAdminAccessLog] PRIMARY KEY CLUSTERED ([al_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[WpuMailNotifyList] (
	[mn_id] [int] IDENTITY (1, 1) NOT NULL ,
	[du_id] [uniqueidentifier] NOT NULL ,
	[mm_id] [uniqueidentifier] NOT NULL ,
	[mn_subject] [nvarchar] (256) NOT NULL ,
	[mn_from] [nvarchar] (256) NOT NULL ,
	[mn_rstime] [datetime] NOT NULL ,
	CONSTRAINT [PK_WpuMailNotifyList] PRIMARY KEY CLUSTERED ([mn_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[WpuUserSubscription] (
	[du_id] [uniqueidentifier] NOT NULL ,
	[ud_scope] [nvarchar] (256) NOT NULL ,
	[ud_subscription] [ntext] NOT NULL ,
	[ud_time] [datetime] NOT NULL ,
	CONSTRAINT [PK_WpuUserSubscription] PRIMARY KEY CLUSTERED ([du_id], [ud_scope]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[WpuUserNotifyRule] (
	[du_id] [uniqueidentifier] NOT NULL ,
	[ur_flag] [int] NOT NULL ,
	[ur_utcoffset] [bigint] NOT NULL ,
	[ur_weekday] [int] NOT NULL ,
	[ur_begintime] [bigint] NOT NULL ,
	[ur_endtime] [bigint] NOT NULL ,
	CONSTRAINT [PK_WpuUserNotifyRule] PRIMARY KEY CLUSTERED ([du_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
ALTER TABLE [dbo].[McBoardFile] ADD [bf_size] [bigint] NOT NULL CONSTRAINT [DF_McBoardFile_bf_size] DEFAULT (0)
GO
ALTER TABLE [dbo].[ApvFile] ADD [apf_size] [bigint] NOT NULL CONSTRAINT [DF_ApvFile_apf_size] DEFAULT (0)
GO
CREATE TABLE [dbo].[McGlobal] (
	[InstallDate] [datetime] NULL ,
	[ExpireDate] [datetime] NULL
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McSystemAdmin] (
	[sa_id] [nvarchar] (64) NOT NULL ,
	[sa_pwd] [nvarchar] (256) NOT NULL ,
	[sa_desc] [nvarchar] (256) NULL ,
	[sa_lastlogin] [datetime] NULL ,
	CONSTRAINT [PK_McSystemAdmin] PRIMARY KEY CLUSTERED ([sa_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McSmtpS] (
	[ss_id] [uniqueidentifier] NOT NULL ,
	[ss_name] [nvarchar] (128) NOT NULL ,
	[ss_status] [int] NOT NULL CONSTRAINT [DF_McSmtpS_ss_status] DEFAULT (0),
	CONSTRAINT [PK_McSmtpS] PRIMARY KEY CLUSTERED ([ss_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McImapLog] (
	[sl_btime] [datetime] NOT NULL ,
	[sl_etime] [datetime] NOT NULL ,
	[sl_clientip] [nvarchar] (64) NULL ,
	[sl_user] [nvarchar] (256) NULL ,
	[sl_errcode] [int] NOT NULL
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McFileboxLog] (
	[fbl_time] [datetime] NOT NULL ,
	[fbl_ip] [nvarchar] (64) NULL ,
	[fbl_loginaddr] [nvarchar] (256) NULL ,
	[fbl_operation] [int] NOT NULL ,
	[fbl_filename] [nvarchar] (512) NULL
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McImapLock] (
	[ilk_id] [int] IDENTITY (1, 1) NOT NULL ,
	[ilk_user] [nvarchar] (256) NOT NULL ,
	[ilk_ip] [nvarchar] (64) NULL ,
	[ilk_failcount] [int] NOT NULL ,
	[ilk_time] [datetime] NOT NULL ,
	CONSTRAINT [PK_McImapLock] PRIMARY KEY CLUSTERED ([ilk_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[AsSyncKeyCache] (
	[sc_deviceid] [nvarchar] (64) NOT NULL ,
	[du_id] [uniqueidentifier] NOT NULL ,
	[sc_devicetype] [nvarchar] (64) NULL ,
	[sc_collectionid] [nvarchar] (64) NULL ,
	[sc_synckey] [nvarchar] (64) NULL ,
	[sc_time] [datetime] NOT NULL
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McGlobalConfig2] (
	[gc2_attrname] [nvarchar] (64) NOT NULL ,
	[gc2_attrvalue] [ntext] NULL ,
	CONSTRAINT [PK_McGlobalConfig2] PRIMARY KEY CLUSTERED ([gc2_attrname]) ON [PRIMARY]
) ON [PRIMARY]
GO
ALTER TABLE [dbo].[McSmtpS] ADD [ss_reqflag] [int] NOT NULL CONSTRAINT [DF_McSmtpS_ss_reqflag] DEFAULT (0)
GO
CREATE TABLE [dbo].[McMailboxRr] (
	[mrr_id] [uniqueidentifier] NOT NULL ,
	[mrr_sendstatus] [int] NOT NULL ,
	CONSTRAINT [PK_McMailboxRr] PRIMARY KEY CLUSTERED ([mrr_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[PsConfirmRule] (
	[cr_id] [uniqueidentifier] NOT NULL ,
	[dm_id] [uniqueidentifier] NOT NULL ,
	[cr_name] [nvarchar] (256) NULL ,
	[cr_create] [datetime] NOT NULL ,
	[cr_modify] [datetime] NOT NULL
) ON [PRIMARY]
GO
CREATE UNIQUE INDEX [IX_PsConfirmRule] ON [dbo].[PsConfirmRule] ([cr_id])
GO
CREATE TABLE [dbo].[PsConfirmRuleSender] (
	[cr_id] [uniqueidentifier] NOT NULL ,
	[cr_senderid] [uniqueidentifier] NOT NULL ,
	[cr_sendername] [nvarchar] (256) NULL
) ON [PRIMARY]
GO
CREATE UNIQUE INDEX [IX_PsConfirmRuleSender] ON [dbo].[PsConfirmRuleSender] ([cr_senderid])
GO
CREATE TABLE [dbo].[PsConfirmList] (
	[cl_id] [uniqueidentifier] NOT NULL ,
	[cl_rulerid] [uniqueidentifier] NOT NULL ,
	[cl_senderid] [uniqueidentifier] NOT NULL ,
	[cl_from] [nvarchar] (256) NOT NULL ,
	[cl_to] [nvarchar] (1024) NOT NULL ,
	[cl_searchto] [ntext] NULL ,
	[cl_subject] [nvarchar] (512) NOT NULL ,
	[cl_date] [datetime] NOT NULL ,
	[cl_flag] [int] NOT NULL CONSTRAINT [DF_PsConfirmList_cl_flag] DEFAULT (0),
	[cl_confirmdate] [datetime] NULL ,
	[cl_count] [int] NOT NULL ,
	[cl_fl_id] [uniqueidentifier] NOT NULL ,
	CONSTRAINT [PK_PsConfirmList] PRIMARY KEY CLUSTERED ([cl_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[PsConfirmListMsg] (
	[cl_id] [uniqueidentifier] NOT NULL ,
	[cm_msgid] [uniqueidentifier] NOT NULL ,
	[cm_to] [nvarchar] (256) NOT NULL ,
	[mrr_id] [uniqueidentifier] NULL
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McSmtprLog] (
	[sl_id] [bigint] IDENTITY (1, 1) NOT NULL ,
	[sl_btime] [datetime] NOT NULL ,
	[sl_etime] [datetime] NOT NULL ,
	[sl_clientip] [nvarchar] (64) NOT NULL ,
	[sl_fromaddr] [nvarchar] (256) NULL ,
	[sl_fromdomain] [nvarchar] (256) NULL ,
	[sl_spamtype] [int] NOT NULL CONSTRAINT [DF_McSmtprLog_sl_spamtype] DEFAULT (0),
	CONSTRAINT [PK_McSmtprLog] PRIMARY KEY CLUSTERED ([sl_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
ALTER TABLE [dbo].[McSmtprLog] ADD [sl_auth] [int] NOT NULL CONSTRAINT [DF_McSmtprLog_sl_auth] DEFAULT (0)
GO
CREATE TABLE [dbo].[McSmtpsLog] (
	[sl_id] [bigint] IDENTITY (1, 1) NOT NULL ,
	[sl_time] [datetime] NOT NULL ,
	[sl_from] [nvarchar] (256) NULL ,
	[sl_to] [nvarchar] (256) NULL ,
	[sl_from_domain] [nvarchar] (256) NULL ,
	[sl_to_domain] [nvarchar] (256) NULL ,
	[sl_errtype] [int] NOT NULL CONSTRAINT [DF_McSmtpsLog_sl_errtype] DEFAULT (0),
	[sl_bytes] [int] NOT NULL CONSTRAINT [DF_McSmtpsLog_sl_bytes] DEFAULT (0),
	CONSTRAINT [PK_McSmtpsLog] PRIMARY KEY CLUSTERED ([sl_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McWebAccessLog] (
	[wl_id] [bigint] IDENTITY (1, 1) NOT NULL ,
	[wl_time] [datetime] NOT NULL ,
	[wl_domain] [uniqueidentifier] NULL ,
	[wl_ip] [nvarchar] (64) NULL ,
	[wl_loginaddr] [nvarchar] (256) NULL ,
	[wl_operation] [int] NOT NULL ,
	CONSTRAINT [PK_McWebAccessLog] PRIMARY KEY CLUSTERED ([wl_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McWebAccessLock] (
	[wlk_id] [int] IDENTITY (1, 1) NOT NULL ,
	[wlk_email] [nvarchar] (256) NOT NULL ,
	[wlk_ip] [nvarchar] (64) NULL ,
	[wlk_failcount] [int] NOT NULL CONSTRAINT [DF_McWebAccessLock_wlk_failcount] DEFAULT (0),
	[wlk_locktime] [datetime] NULL ,
	CONSTRAINT [PK_McWebAccessLock] PRIMARY KEY CLUSTERED ([wlk_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
ALTER TABLE [dbo].[McGlobal] ADD [UseAv] [int] NOT NULL CONSTRAINT [DF_McGlobal_UseAv] DEFAULT (0)
GO
ALTER TABLE [dbo].[McGlobal] ADD [SpamLimit] [float] NOT NULL CONSTRAINT [DF_McGlobal_SpamLimit] DEFAULT (5)
GO
ALTER TABLE [dbo].[McGlobal] ADD [HamLimit] [float] NOT NULL CONSTRAINT [DF_McGlobal_HamLimit] DEFAULT (15)
GO
ALTER TABLE [dbo].[McGlobal] ADD [KeepSoMailDay] [int] NOT NULL CONSTRAINT [DF_McGlobal_KeepSoMailDay] DEFAULT (30)
GO
CREATE TABLE [dbo].[McSpamoutCorpus] (
	[dm_id] [uniqueidentifier] NOT NULL ,
	[so_word] [nvarchar] (256) NOT NULL ,
	[so_ham] [int] NOT NULL ,
	[so_spam] [int] NOT NULL ,
	CONSTRAINT [PK_McSpamoutCorpus] PRIMARY KEY CLUSTERED ([dm_id], [so_word]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McSpamoutMsg] (
	[sm_id] [uniqueidentifier] NOT NULL ,
	[fg_id] [uniqueidentifier] NULL ,
	[sm_type] [int] NOT NULL ,
	[sm_learned] [int] NOT NULL ,
	[sm_time] [datetime] NOT NULL ,
	CONSTRAINT [PK_McSpamoutMsg] PRIMARY KEY CLUSTERED ([sm_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McBlockedIP] (
	[bi_ip] [nvarchar] (64) NOT NULL ,
	[bi_category] [int] NOT NULL ,
	[bi_time] [datetime] NOT NULL ,
	CONSTRAINT [PK_McBlockedIP] PRIMARY KEY CLUSTERED ([bi_ip]) ON [PRIMARY]
) ON [PRIMARY]
GO
ALTER TABLE [dbo].[McGlobal] ADD [KeepSmtpRLogDay] [int] NOT NULL CONSTRAINT [DF_McGlobal_KeepSmtpRLogDay] DEFAULT (30)
GO
ALTER TABLE [dbo].[McGlobal] ADD [KeepSmtpSLogDay] [int] NOT NULL CONSTRAINT [DF_McGlobal_KeepSmtpSLogDay] DEFAULT (30)
GO
ALTER TABLE [dbo].[McGlobal] ADD [KeepPop3LogDay] [int] NOT NULL CONSTRAINT [DF_McGlobal_KeepPop3LogDay] DEFAULT (30)
GO
ALTER TABLE [dbo].[McGlobal] ADD [KeepWebLogDay] [int] NOT NULL CONSTRAINT [DF_McGlobal_KeepWebLogDay] DEFAULT (30)
GO
ALTER TABLE [dbo].[McGlobal] ADD [KeepEventLogDay] [int] NOT NULL CONSTRAINT [DF_McGlobal_KeepEventLogDay] DEFAULT (30)
GO
ALTER TABLE [dbo].[McGlobal] ADD [KeepSendFailMailDay] [int] NOT NULL CONSTRAINT [DF_McGlobal_KeepSendFailMailDay] DEFAULT (7)
GO
ALTER TABLE [dbo].[McGlobal] ADD [KeepTrashboxDay] [int] NOT NULL CONSTRAINT [DF_McGlobal_KeepTrashboxDay] DEFAULT (7)
GO
ALTER TABLE [dbo].[McPop3] ADD [p3_reqflag] [int] NOT NULL CONSTRAINT [DF_McPop3_p3_reqflag] DEFAULT (0)
GO
ALTER TABLE [dbo].[McPop3] ADD [p3_ip] [nvarchar] (64) NOT NULL CONSTRAINT [DF_McPop3_p3_ip] DEFAULT (N'')
GO
ALTER TABLE [dbo].[McPop3] ADD [p3_port] [int] NOT NULL CONSTRAINT [DF_McPop3_p3_port] DEFAULT (110)
GO
ALTER TABLE [dbo].[McPop3] ADD [p3_ssl_port] [int] NOT NULL CONSTRAINT [DF_McPop3_p3_ssl_port] DEFAULT (995)
GO
ALTER TABLE [dbo].[McPop3] ADD [p3_authType] [int] NOT NULL CONSTRAINT [DF_McPop3_p3_authType] DEFAULT (3)
GO
ALTER TABLE [dbo].[McPop3] ADD [p3_listenType] [int] NOT NULL CONSTRAINT [DF_McPop3_p3_listenType] DEFAULT (0)
GO
ALTER TABLE [dbo].[McPop3] ADD [p3_listenAllowIps] [nvarchar] (4000) NOT NULL CONSTRAINT [DF_McPop3_p3_listenAllowIps] DEFAULT (N'')
GO
ALTER TABLE [dbo].[McPop3] ADD [p3_listenDenyIps] [nvarchar] (4000) NOT NULL CONSTRAINT [DF_McPop3_p3_listenDenyIps] DEFAULT (N'')
GO
ALTER TABLE [dbo].[McPop3] ADD [p3_uselock] [int] NOT NULL CONSTRAINT [DF_McPop3_p3_uselock] DEFAULT (0)
GO
ALTER TABLE [dbo].[McPop3] ADD [p3_locktime] [int] NOT NULL CONSTRAINT [DF_McPop3_p3_locktime] DEFAULT (600)
GO
ALTER TABLE [dbo].[McPop3] ADD [p3_lockfail] [int] NOT NULL CONSTRAINT [DF_McPop3_p3_lockfail] DEFAULT (5)
GO
ALTER TABLE [dbo].[McPop3] ADD [p3_intranet] [int] NOT NULL CONSTRAINT [DF_McPop3_p3_intranet] DEFAULT (0)
GO
ALTER TABLE [dbo].[McPop3] ADD [p3_intranet_ips] [nvarchar] (4000) NOT NULL CONSTRAINT [DF_McPop3_p3_intranet_ips] DEFAULT (N'')
GO
ALTER TABLE [dbo].[McPop3] ADD [p3_etcflag] [int] NOT NULL CONSTRAINT [DF_McPop3_p3_etcflag] DEFAULT (1)
GO
ALTER TABLE [dbo].[McSmtpR] ADD [sr_blockDomains] [nvarchar] (4000) NOT NULL CONSTRAINT [DF_McSmtpR_sr_blockDomains] DEFAULT (N'')
GO
ALTER TABLE [dbo].[McSmtpR] ADD [sr_blockRetFrom] [nvarchar] (256) NOT NULL CONSTRAINT [DF_McSmtpR_sr_blockRetFrom] DEFAULT (N'')
GO
ALTER TABLE [dbo].[McSmtpR] ADD [sr_blockRetSubject] [nvarchar] (256) NOT NULL CONSTRAINT [DF_McSmtpR_sr_blockRetSubject] DEFAULT (N'')
GO
ALTER TABLE [dbo].[McSmtpR] ADD [sr_blockRetMsg] [nvarchar] (4000) NOT NULL CONSTRAINT [DF_McSmtpR_sr_blockRetMsg] DEFAULT (N'')
GO
ALTER TABLE [dbo].[McSmtpS] ADD [ss_ip] [nvarchar] (64) NOT NULL CONSTRAINT [DF_McSmtpS_ss_ip] DEFAULT (N'')
GO
ALTER TABLE [dbo].[McSmtpS] ADD [ss_outbound] [int] NOT NULL CONSTRAINT [DF_McSmtpS_ss_outbound] DEFAULT (0)
GO
ALTER TABLE [dbo].[McSmtpS] ADD [ss_outboundIp] [nvarchar] (64) NOT NULL CONSTRAINT [DF_McSmtpS_ss_outboundIp] DEFAULT (N'')
GO
ALTER TABLE [dbo].[McSmtpS] ADD [ss_outboundPort] [int] NOT NULL CONSTRAINT [DF_McSmtpS_ss_outboundPort] DEFAULT (25)
GO
ALTER TABLE [dbo].[McSmtpS] ADD [ss_outboundId] [nvarchar] (256) NOT NULL CONSTRAINT [DF_McSmtpS_ss_outboundId] DEFAULT (N'')
GO
ALTER TABLE [dbo].[McSmtpS] ADD [ss_outboundPwd] [nvarchar] (256) NOT NULL CONSTRAINT [DF_McSmtpS_ss_outboundPwd] DEFAULT (N'')
GO
ALTER TABLE [dbo].[McSmtpS] ADD [ss_etcflag] [int] NOT NULL CONSTRAINT [DF_McSmtpS_ss_etcflag] DEFAULT (1)
GO
ALTER TABLE [dbo].[McSmtpS] ADD [ss_translog] [int] NOT NULL CONSTRAINT [DF_McSmtpS_ss_translog] DEFAULT (0)
GO
ALTER TABLE [dbo].[McSmtpS] ADD [ss_retFrom] [nvarchar] (256) NOT NULL CONSTRAINT [DF_McSmtpS_ss_retFrom] DEFAULT (N'')
GO
ALTER TABLE [dbo].[McSmtpS] ADD [ss_retSubject] [nvarchar] (256) NOT NULL CONSTRAINT [DF_McSmtpS_ss_retSubject] DEFAULT (N'')
GO
ALTER TABLE [dbo].[McSmtpS] ADD [ss_retMsg] [nvarchar] (4000) NOT NULL CONSTRAINT [DF_McSmtpS_ss_retMsg] DEFAULT (N'')
GO
ALTER TABLE [dbo].[McSmtpS] ADD [ss_helo] [nvarchar] (256) NOT NULL CONSTRAINT [DF_McSmtpS_ss_helo] DEFAULT (N'')
GO
ALTER TABLE [dbo].[McSmtpS] ADD [ss_tls] [int] NOT NULL CONSTRAINT [DF_McSmtpS_ss_tls] DEFAULT (0)
GO
CREATE TABLE [dbo].[McIp4DomesticUserDefined] (
	[mi_sip] [bigint] NOT NULL ,
	[mi_eip] [bigint] NOT NULL ,
	[mi_snoip] [nvarchar] (64) NOT NULL ,
	[mi_enoip] [nvarchar] (64) NOT NULL
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McSmtpsMsgQueue] (
	[sq_msgid] [uniqueidentifier] NOT NULL ,
	[ss_id] [uniqueidentifier] NOT NULL ,
	[fg_id] [uniqueidentifier] NOT NULL ,
	[sq_flag] [int] NOT NULL CONSTRAINT [DF_McSmtpsMsgQueue_sq_flag] DEFAULT (0),
	CONSTRAINT [PK_McSmtpsMsgQueue] PRIMARY KEY CLUSTERED ([sq_msgid]) ON [PRIMARY]
) ON [PRIMARY]
GO
ALTER TABLE [dbo].[McAccessGroup] ADD [ag_desc] [nvarchar] (256) NULL
GO
ALTER TABLE [dbo].[McDomainUser] ADD [du_imapclient] [int] NULL
GO
ALTER TABLE [dbo].[McDomainUser] ADD [du_permitSentDaily] [int] NULL
GO
ALTER TABLE [dbo].[McDomainUser] ADD [du_otpSecret] [nvarchar] (128) NULL
GO
ALTER TABLE [dbo].[McDomainUser] ADD [du_2ndUserId] [nvarchar] (64) NULL
GO
ALTER TABLE [dbo].[McDomainUser] ADD [du_useSignature] [bit] NOT NULL CONSTRAINT [DF_McDomainUser_du_useSignature] DEFAULT (0)
GO
ALTER TABLE [dbo].[McDomainUser] ADD [du_textSignature] [ntext] NULL
GO
ALTER TABLE [dbo].[McDomainUser] ADD [du_htmlSignature] [ntext] NULL
GO
ALTER TABLE [dbo].[McDomainUser] ADD [du_pwdSetDate] [datetime] NULL
GO
CREATE TABLE [dbo].[McDomainUserInfo] (
	[du_id] [uniqueidentifier] NOT NULL ,
	[du_firstname] [nvarchar] (64) NULL ,
	[du_lastname] [nvarchar] (64) NULL ,
	[du_memo] [nvarchar] (1024) NULL ,
	[du_home_zipcode] [nvarchar] (32) NULL ,
	[du_home_country] [nvarchar] (64) NULL ,
	[du_home_state] [nvarchar] (64) NULL ,
	[du_home_city] [nvarchar] (64) NULL ,
	[du_home_street] [nvarchar] (256) NULL ,
	[du_home_phone] [nvarchar] (64) NULL ,
	[du_home_mobile] [nvarchar] (64) NULL ,
	[du_job_company] [nvarchar] (128) NULL ,
	[du_job_zipcode] [nvarchar] (32) NULL ,
	[du_job_country] [nvarchar] (64) NULL ,
	[du_job_state] [nvarchar] (64) NULL ,
	[du_job_city] [nvarchar] (64) NULL ,
	[du_job_street] [nvarchar] (256) NULL ,
	[du_job_department] [nvarchar] (128) NULL ,
	[du_job_title] [nvarchar] (128) NULL ,
	[du_job_phone] [nvarchar] (64) NULL ,
	[du_job_fax] [nvarchar] (64) NULL ,
	[du_job_webpage] [nvarchar] (256) NULL ,
	[du_picture] [image] NULL ,
	CONSTRAINT [PK_McDomainUserInfo] PRIMARY KEY CLUSTERED ([du_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McReferee] (
	[dm_id] [uniqueidentifier] NOT NULL ,
	[rf_owner] [nvarchar] (64) NOT NULL ,
	[rf_userId] [nvarchar] (64) NOT NULL
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McResourceAccessGroup] (
	[ag_id] [uniqueidentifier] NOT NULL ,
	[rs_id] [uniqueidentifier] NOT NULL ,
	[ra_rights] [int] NOT NULL ,
	CONSTRAINT [PK_McResourceAccessGroup] PRIMARY KEY CLUSTERED ([ag_id], [rs_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McMailingList] (
	[ml_id] [uniqueidentifier] NOT NULL ,
	[dm_id] [uniqueidentifier] NOT NULL ,
	[ml_mailId] [nvarchar] (64) NOT NULL ,
	[ml_name] [nvarchar] (128) NULL ,
	[ml_list] [ntext] NULL ,
	[ml_flag] [int] NOT NULL CONSTRAINT [DF_McMailingList_ml_flag] DEFAULT (0),
	CONSTRAINT [PK_McMailingList] PRIMARY KEY CLUSTERED ([ml_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McRetiree] (
	[du_id] [uniqueidentifier] NOT NULL ,
	[du_userId] [nvarchar] (64) NOT NULL ,
	[du_name] [nvarchar] (128) NULL ,
	[rt_time] [datetime] NOT NULL ,
	[rt_intime] [datetime] NOT NULL ,
	CONSTRAINT [PK_McRetiree] PRIMARY KEY CLUSTERED ([du_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
ALTER TABLE [dbo].[McRsAddressBook] ADD [ab_flag] [int] NULL
GO
ALTER TABLE [dbo].[McRsBoard] ADD [b_desc] [nvarchar] (256) NULL
GO
ALTER TABLE [dbo].[McRsBoard] ADD [b_order] [int] NOT NULL CONSTRAINT [DF_McRsBoard_b_order] DEFAULT (0)
GO
ALTER TABLE [dbo].[McRsBoard] ADD [b_flag] [int] NOT NULL CONSTRAINT [DF_McRsBoard_b_flag] DEFAULT (0)
GO
ALTER TABLE [dbo].[McRsBoard] ADD [b_foldername] [nvarchar] (128) NULL
GO
ALTER TABLE [dbo].[McRsBoard] ADD [b_boardType] [int] NOT NULL CONSTRAINT [DF_McRsBoard_b_boardType] DEFAULT (0)
GO
CREATE TABLE [dbo].[McBoardSubscribe] (
	[b_id] [uniqueidentifier] NOT NULL ,
	[du_id] [uniqueidentifier] NOT NULL ,
	CONSTRAINT [PK_McBoardSubscribe] PRIMARY KEY CLUSTERED ([b_id], [du_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McDomainAlias] (
	[dm_id] [uniqueidentifier] NOT NULL ,
	[da_name] [nvarchar] (128) NOT NULL ,
	CONSTRAINT [PK_McDomainAlias] PRIMARY KEY CLUSTERED ([dm_id], [da_name]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McDomainCalendar] (
	[dm_id] [uniqueidentifier] NOT NULL ,
	[dc_auto_del] [int] NOT NULL ,
	[dc_auto_delday] [int] NOT NULL ,
	[dc_work_begin] [int] NOT NULL ,
	[dc_work_end] [int] NOT NULL ,
	CONSTRAINT [PK_McDomainCalendar] PRIMARY KEY CLUSTERED ([dm_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McDomainManage] (
	[dm_id] [uniqueidentifier] NOT NULL ,
	[dmm_notifyfull] [int] NOT NULL ,
	[dmm_notifyaddr] [nvarchar] (512) NOT NULL ,
	CONSTRAINT [PK_McDomainManage] PRIMARY KEY CLUSTERED ([dm_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McDomainSpam] (
	[dm_id] [uniqueidentifier] NOT NULL ,
	[dms_flag] [int] NOT NULL CONSTRAINT [DF_McDomainSpam_dms_flag] DEFAULT (0),
	[dms_maxRcpt] [int] NOT NULL CONSTRAINT [DF_McDomainSpam_dms_maxRcpt] DEFAULT (100),
	[dms_Rbls] [nvarchar] (2000) NOT NULL CONSTRAINT [DF_McDomainSpam_dms_Rbls] DEFAULT (N''),
	[dms_maxMailSize] [int] NOT NULL CONSTRAINT [DF_McDomainSpam_dms_maxMailSize] DEFAULT (10240),
	[dms_fromFilter] [ntext] NOT NULL CONSTRAINT [DF_McDomainSpam_dms_fromFilter] DEFAULT (N''),
	[dms_subjectFilter] [ntext] NOT NULL CONSTRAINT [DF_McDomainSpam_dms_subjectFilter] DEFAULT (N''),
	[dms_bodyFilter] [ntext] NOT NULL CONSTRAINT [DF_McDomainSpam_dms_bodyFilter] DEFAULT (N''),
	[dms_attachFilter] [ntext] NOT NULL CONSTRAINT [DF_McDomainSpam_dms_attachFilter] DEFAULT (N''),
	[dms_blockDomains] [ntext] NOT NULL CONSTRAINT [DF_McDomainSpam_dms_blockDomains] DEFAULT (N''),
	CONSTRAINT [PK_McDomainSpam] PRIMARY KEY CLUSTERED ([dm_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McDomainSpamExcept] (
	[dm_id] [uniqueidentifier] NOT NULL ,
	[ex_ip] [nvarchar] (64) NOT NULL ,
	[ex_tag] [nvarchar] (128) NULL ,
	CONSTRAINT [PK_McDomainSpamExcept] PRIMARY KEY CLUSTERED ([dm_id], [ex_ip]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McDomainSpamExcept2] (
	[dm_id] [uniqueidentifier] NOT NULL ,
	[ex_domain] [nvarchar] (128) NOT NULL ,
	CONSTRAINT [PK_McDomainSpamExcept2] PRIMARY KEY CLUSTERED ([dm_id], [ex_domain]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McDomainSpamNotify] (
	[dm_id] [uniqueidentifier] NOT NULL ,
	[dmn_apply] [int] NOT NULL ,
	[dmn_week] [int] NOT NULL ,
	[dmn_timelist] [nvarchar] (256) NOT NULL ,
	[dmn_fromaddr] [nvarchar] (128) NOT NULL ,
	[dmn_fromname] [nvarchar] (128) NOT NULL ,
	[dmn_subject] [nvarchar] (256) NOT NULL ,
	[dmn_bodyhtml] [ntext] NOT NULL ,
	[dmn_linkvalidhour] [int] NOT NULL ,
	CONSTRAINT [PK_McDomainSpamNotify] PRIMARY KEY CLUSTERED ([dm_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McRsOrganization] (
	[or_id] [uniqueidentifier] NOT NULL ,
	[or_owner_id] [uniqueidentifier] NOT NULL ,
	[or_name] [nvarchar] (128) NOT NULL ,
	[or_desc] [nvarchar] (256) NULL ,
	CONSTRAINT [PK_McRsOrganization] PRIMARY KEY CLUSTERED ([or_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McOrganization] (
	[orz_id] [uniqueidentifier] NOT NULL ,
	[or_id] [uniqueidentifier] NOT NULL ,
	[orz_parent] [uniqueidentifier] NOT NULL ,
	[orz_type] [int] NOT NULL ,
	[orz_name] [nvarchar] (128) NOT NULL ,
	[orz_member_id] [uniqueidentifier] NOT NULL ,
	[orz_vieworder] [int] NULL ,
	[ort_id] [uniqueidentifier] NULL ,
	[orz_extmail] [nvarchar] (256) NULL ,
	[orz_referer] [nvarchar] (512) NULL ,
	CONSTRAINT [PK_McOrganization] PRIMARY KEY CLUSTERED ([orz_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McOrgzTitle] (
	[ort_id] [uniqueidentifier] NOT NULL ,
	[or_id] [uniqueidentifier] NOT NULL ,
	[ort_name] [nvarchar] (64) NOT NULL ,
	[ort_vieworder] [int] NOT NULL ,
	CONSTRAINT [PK_McOrgzTitle] PRIMARY KEY CLUSTERED ([ort_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE UNIQUE INDEX [IX_McOrgzTitle_name] ON [dbo].[McOrgzTitle] ([or_id], [ort_name])
GO
CREATE TABLE [dbo].[McUserFilter] (
	[uf_id] [uniqueidentifier] NOT NULL ,
	[du_id] [uniqueidentifier] NOT NULL ,
	[uf_sequence] [int] NOT NULL ,
	[uf_name] [nvarchar] (128) NOT NULL ,
	[uf_apply] [bit] NOT NULL ,
	[uf_field] [int] NOT NULL ,
	[uf_keyword] [nvarchar] (256) NULL ,
	[uf_operator] [int] NOT NULL ,
	[uf_action] [int] NOT NULL ,
	[uf_actionparam] [nvarchar] (256) NULL ,
	CONSTRAINT [PK_McUserFilter] PRIMARY KEY CLUSTERED ([uf_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[ApvTemplate] (
	[apt_id] [uniqueidentifier] NOT NULL ,
	[dm_id] [uniqueidentifier] NOT NULL ,
	[apt_code] [nvarchar] (64) NOT NULL ,
	[apt_name] [nvarchar] (256) NOT NULL ,
	[apt_remark] [nvarchar] (1024) NOT NULL ,
	[apt_content] [ntext] NOT NULL ,
	[apt_keepdays] [int] NOT NULL ,
	[apt_category] [nvarchar] (128) NULL ,
	[apt_referee] [ntext] NULL ,
	[apt_apvline] [ntext] NULL ,
	[apt_apvline_flag] [int] NULL ,
	[apt_flag] [int] NULL ,
	CONSTRAINT [PK_ApvTemplate] PRIMARY KEY CLUSTERED ([apt_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[ApvDocPerson4Report] (
	[apd_id] [uniqueidentifier] NOT NULL ,
	[apd_code] [nvarchar] (64) NOT NULL ,
	[apd_status] [int] NOT NULL ,
	[apd_subject] [nvarchar] (512) NULL ,
	[apd_createdate] [datetime] NOT NULL ,
	[app_step] [int] NOT NULL ,
	[app_name] [nvarchar] (128) NULL ,
	[app_department] [nvarchar] (128) NULL ,
	[app_status] [int] NOT NULL ,
	[app_decisiondate] [datetime] NULL ,
	[app_reject] [nvarchar] (1024) NULL ,
	[app_rights] [int] NOT NULL
) ON [PRIMARY]
GO
