SET QUOTED_IDENTIFIER ON
GO
SET ANSI_NULLS ON
GO
CREATE PROCEDURE [dbo].[McFileGroupSelectAll]
AS
	SET NOCOUNT ON
	SELECT fg_id, fg_type, fg_name, fg_path, fg_weight FROM McFileGroup ORDER BY fg_type, fg_name
GO
CREATE PROCEDURE [dbo].[McDomainUserDelete]
	@Id uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM McMailboxMsg WHERE md_id IN (SELECT f.md_id FROM McMailboxFolder f, McRsMailBox r WHERE f.mb_id = r.mb_id AND r.mb_owner_id = @Id)
	DELETE FROM McMailboxFolder WHERE mb_id IN (SELECT mb_id FROM McRsMailBox WHERE mb_owner_id = @Id)
	DELETE FROM McFileBoxFile WHERE fd_id IN (SELECT f.fd_id FROM McFileBoxFolder f, McRsFilebox r WHERE f.fb_id = r.fb_id AND r.fb_owner_id = @Id)
	DELETE FROM McFileBoxFolder WHERE fb_id IN (SELECT fb_id FROM McRsFilebox WHERE fb_owner_id = @Id)
	DELETE FROM McResourceDomainUser WHERE du_id = @Id
		OR rs_id IN (SELECT mb_id FROM McRsMailBox WHERE mb_owner_id = @Id) OR rs_id IN (SELECT fb_id FROM McRsFilebox WHERE fb_owner_id = @Id)
		OR rs_id IN (SELECT ab_id FROM McRsAddressBook WHERE ab_owner_id = @Id) OR rs_id IN (SELECT cl_id FROM McRsCalendar WHERE cl_owner_id = @Id)
	DELETE FROM McRsMailBox WHERE mb_owner_id = @Id
	DELETE FROM McRsFilebox WHERE fb_owner_id = @Id
	DELETE FROM McRsAddressBook WHERE ab_owner_id = @Id
	DELETE FROM McRsCalendar WHERE cl_owner_id = @Id
	DELETE FROM McAccessGroupUser WHERE du_id = @Id
	DELETE FROM McDomainUser WHERE du_id = @Id
GO
CREATE PROCEDURE [dbo].[McDomainDelete]
	@Id uniqueidentifier
AS
	SET NOCOUNT ON
	-- Its accounts, each as McDomainUserDelete removes one, with their details, filters and subscriptions.
	DELETE FROM McDomainUserInfo WHERE du_id IN (SELECT du_id FROM McDomainUser WHERE dm_id = @Id)
	DELETE FROM McResourceAccessGroup WHERE rs_id IN (SELECT du_id FROM McDomainUser WHERE dm_id = @Id)
	DELETE FROM McUserFilter WHERE du_id IN (SELECT du_id FROM McDomainUser WHERE dm_id = @Id)
	DELETE FROM McBoardSubscribe WHERE du_id IN (SELECT du_id FROM McDomainUser WHERE dm_id = @Id)
	DELETE FROM McRetiree WHERE du_id IN (SELECT du_id FROM McDomainUser WHERE dm_id = @Id)
	DELETE FROM WpuMailNotifyList WHERE du_id IN (SELECT du_id FROM McDomainUser WHERE dm_id = @Id)
	DELETE FROM WpuUserSubscription WHERE du_id IN (SELECT du_id FROM McDomainUser WHERE dm_id = @Id)
	DELETE FROM WpuUserNotifyRule WHERE du_id IN (SELECT du_id FROM McDomainUser WHERE dm_id = @Id)
	DELETE FROM AsSyncKeyCache WHERE du_id IN (SELECT du_id FROM McDomainUser WHERE dm_id = @Id)
	DECLARE @DuId uniqueidentifier
	WHILE EXISTS (SELECT * FROM McDomainUser WHERE dm_id = @Id)
	BEGIN
		SELECT TOP 1 @DuId = du_id FROM McDomainUser WHERE dm_id = @Id
		EXEC McDomainUserDelete @DuId
	END
	-- The resources it shares: mailboxes, file boxes, boards, address books, calendars and organisation charts, with their rights.
	DELETE FROM McMailboxMsg WHERE md_id IN (SELECT f.md_id FROM McMailboxFolder f, McRsMailBox r WHERE f.mb_id = r.mb_id AND r.mb_owner_id = @Id)
	DELETE FROM McMailboxFolder WHERE mb_id IN (SELECT mb_id FROM McRsMailBox WHERE mb_owner_id = @Id)
	DELETE FROM McFileBoxFile WHERE fd_id IN (SELECT f.fd_id FROM McFileBoxFolder f, McRsFilebox r WHERE f.fb_id = r.fb_id AND r.fb_owner_id = @Id)
	DELETE FROM McFileBoxFolder WHERE fb_id IN (SELECT fb_id FROM McRsFilebox WHERE fb_owner_id = @Id)
	DELETE FROM McBoardFile WHERE bt_id IN (SELECT t.bt_id FROM McBoardThread t, McRsBoard r WHERE t.b_id = r.b_id AND r.b_owner_id = @Id)
	DELETE FROM McBoardThread WHERE b_id IN (SELECT b_id FROM McRsBoard WHERE b_owner_id = @Id)
	DELETE FROM McBoardSubscribe WHERE b_id IN (SELECT b_id FROM McRsBoard WHERE b_owner_id = @Id)
	DELETE FROM McOrganization WHERE or_id IN (SELECT or_id FROM McRsOrganization WHERE or_owner_id = @Id)
	DELETE FROM McOrgzTitle WHERE or_id IN (SELECT or_id FROM McRsOrganization WHERE or_owner_id = @Id)
	DELETE FROM McResourceDomainUser WHERE rs_id IN (SELECT mb_id FROM McRsMailBox WHERE mb_owner_id = @Id)
		OR rs_id IN (SELECT fb_id FROM McRsFilebox WHERE fb_owner_id = @Id) OR rs_id IN (SELECT b_id FROM McRsBoard WHERE b_owner_id = @Id)
		OR rs_id IN (SELECT ab_id FROM McRsAddressBook WHERE ab_owner_id = @Id) OR rs_id IN (SELECT cl_id FROM McRsCalendar WHERE cl_owner_id = @Id)
		OR rs_id IN (SELECT or_id FROM McRsOrganization WHERE or_owner_id = @Id)
	DELETE FROM McResourceAccessGroup WHERE ag_id IN (SELECT ag_id FROM McAccessGroup WHERE dm_id = @Id)
		OR rs_id IN (SELECT mb_id FROM McRsMailBox WHERE mb_owner_id = @Id)
		OR rs_id IN (SELECT fb_id FROM McRsFilebox WHERE fb_owner_id = @Id) OR rs_id IN (SELECT b_id FROM McRsBoard WHERE b_owner_id = @Id)
		OR rs_id IN (SELECT ab_id FROM McRsAddressBook WHERE ab_owner_id = @Id) OR rs_id IN (SELECT cl_id FROM McRsCalendar WHERE cl_owner_id = @Id)
		OR rs_id IN (SELECT or_id FROM McRsOrganization WHERE or_owner_id = @Id)
	DELETE FROM McRsMailBox WHERE mb_owner_id = @Id
	DELETE FROM McRsFilebox WHERE fb_owner_id = @Id
	DELETE FROM McRsBoard WHERE b_owner_id = @Id
	DELETE FROM McRsAddressBook WHERE ab_owner_id = @Id
	DELETE FROM McRsCalendar WHERE cl_owner_id = @Id
	DELETE FROM McRsOrganization WHERE or_owner_id = @Id
	-- Its mailing lists, approval templates and documents, send permission rules and referees.
	DELETE FROM McMailingList WHERE dm_id = @Id
	DELETE FROM ApvTemplate WHERE dm_id = @Id
	DELETE FROM ApvFile WHERE apd_id IN (SELECT apd_id FROM ApvDocument WHERE dm_id = @Id)
	DELETE FROM ApvDocPerson4Report WHERE apd_id IN (SELECT apd_id FROM ApvDocument WHERE dm_id = @Id)
	DELETE FROM ApvDocument WHERE dm_id = @Id
	DELETE FROM PsConfirmListMsg WHERE cl_id IN (SELECT l.cl_id FROM PsConfirmList l, PsConfirmRule r WHERE l.cl_rulerid = r.cr_id AND r.dm_id = @Id)
	DELETE FROM PsConfirmList WHERE cl_rulerid IN (SELECT cr_id FROM PsConfirmRule WHERE dm_id = @Id)
	DELETE FROM PsConfirmRuleSender WHERE cr_id IN (SELECT cr_id FROM PsConfirmRule WHERE dm_id = @Id)
	DELETE FROM PsConfirmRule WHERE dm_id = @Id
	DELETE FROM McReferee WHERE dm_id = @Id
	-- Its settings, its access groups (organisation departments' too) and the domain.
	DELETE FROM McDomainAlias WHERE dm_id = @Id
	DELETE FROM McDomainCalendar WHERE dm_id = @Id
	DELETE FROM McDomainManage WHERE dm_id = @Id
	DELETE FROM McDomainSpam WHERE dm_id = @Id
	DELETE FROM McDomainSpamExcept WHERE dm_id = @Id
	DELETE FROM McDomainSpamExcept2 WHERE dm_id = @Id
	DELETE FROM McDomainSpamNotify WHERE dm_id = @Id
	DELETE FROM McSpamoutCorpus WHERE dm_id = @Id
	DELETE FROM McAccessGroupUser WHERE ag_id IN (SELECT ag_id FROM McAccessGroup WHERE dm_id = @Id)
	DELETE FROM McAccessGroup WHERE dm_id = @Id
	DELETE FROM McDomain WHERE dm_id = @Id
GO
CREATE PROCEDURE [dbo].[McGlobalConfigGetValue]
	@AttrName nvarchar(40),
	@AttrValue nvarchar(260) OUTPUT
AS
	SET NOCOUNT ON
	SELECT @AttrValue = gc_attrvalue FROM McGlobalConfig WHERE gc_attrname = @AttrName
GO
