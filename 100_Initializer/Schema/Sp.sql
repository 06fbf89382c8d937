SET QUOTED_IDENTIFIER ON
GO
SET ANSI_NULLS ON
GO
CREATE PROCEDURE [dbo].[McFileGroupSelectAll]
AS
	SET NOCOUNT ON
	SELECT fg_id, fg_type, fg_name, fg_path, fg_weight FROM McFileGroup ORDER BY fg_type, fg_name
GO
CREATE PROCEDURE [dbo].[McGlobalConfigGetValue]
	@AttrName nvarchar(40),
	@AttrValue nvarchar(260) OUTPUT
AS
	SET NOCOUNT ON
	SELECT @AttrValue = gc_attrvalue FROM McGlobalConfig WHERE gc_attrname = @AttrName
GO
