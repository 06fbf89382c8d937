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
	CONSTRAINT [PK_McDomainUser] PRIMARY KEY CLUSTERED ([du_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McRsMailBox] (
	[mb_id] [uniqueidentifier] NOT NULL ,
	[mb_owner_id] [uniqueidentifier] NOT NULL ,
	[mb_name] [nvarchar] (128) NOT NULL ,
	[mb_desc] [nvarchar] (256) NULL ,
	[mb_resourceType] [int] NOT NULL ,
	[mb_quotaPercent] [int] NOT NULL ,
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
	CONSTRAINT [PK_McFileBoxFile] PRIMARY KEY CLUSTERED ([fl_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[McBoardFile] (
	[bf_id] [uniqueidentifier] NOT NULL ,
	[fg_id] [uniqueidentifier] NOT NULL ,
	[bf_name] [nvarchar] (256) NOT NULL ,
	CONSTRAINT [PK_McBoardFile] PRIMARY KEY CLUSTERED ([bf_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[ApvFile] (
	[apf_id] [uniqueidentifier] NOT NULL ,
	[fg_id] [uniqueidentifier] NOT NULL ,
	[apf_name] [nvarchar] (256) NOT NULL ,
	[apf_owner] [nvarchar] (128) NOT NULL ,
	CONSTRAINT [PK_ApvFile] PRIMARY KEY CLUSTERED ([apf_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
