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
