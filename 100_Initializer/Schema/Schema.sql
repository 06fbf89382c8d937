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
	[sr_ssl_certname] [nvarchar] (1024) NULL ,
	[sr_id] [uniqueidentifier] NOT NULL ,
	[sr_name] [nvarchar] (128) NOT NULL ,
	[sr_status] [int] NOT NULL CONSTRAINT [DF_McSmtpR_sr_status] DEFAULT (0),
	[sr_reqflag] [int] NOT NULL CONSTRAINT [DF_McSmtpR_sr_reqflag] DEFAULT (0),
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
	[p3_ssl_certname] [nvarchar] (1024) NULL
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McImap] (
	[im_ssl_certname] [nvarchar] (1024) NULL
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
	[al_remark] [nvarchar] (1024) NULL ,
	CONSTRAINT [PK_McAdminAccessLog] PRIMARY KEY CLUSTERED ([al_id]) ON [PRIMARY]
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
