INSERT INTO [dbo].[McGlobalConfig] ([gc_attrname], [gc_attrvalue]) VALUES (N'SchemaVersion', N'744')
GO
INSERT INTO [dbo].[McGlobalConfig] ([gc_attrname], [gc_attrvalue]) VALUES (N'MceVersion', N'7.4.4')
GO
INSERT INTO [dbo].[McGlobalConfig] ([gc_attrname], [gc_attrvalue]) VALUES (N'MajCurrentChange', N'0')
GO
INSERT INTO [dbo].[McGlobal] ([InstallDate]) VALUES (GETDATE())
GO
INSERT INTO [dbo].[McSystemAdmin] ([sa_id], [sa_pwd], [sa_desc]) VALUES (N'sa', N'admin', N'System administrator')
GO
INSERT INTO [dbo].[McSmtpR] ([sr_id], [sr_name], [sr_status], [sr_ssl_certname]) VALUES (NEWID(), N'SMTP receiving', 1, N'')
GO
INSERT INTO [dbo].[McSmtpS] ([ss_id], [ss_name], [ss_status]) VALUES (NEWID(), N'SMTP sending', 1)
GO
INSERT INTO [dbo].[McPop3] ([p3_id], [p3_name], [p3_status], [p3_ssl_certname]) VALUES (NEWID(), N'POP3', 1, N'')
GO
INSERT INTO [dbo].[McImap] ([im_id], [im_name], [im_status], [im_ssl_certname]) VALUES (NEWID(), N'IMAP', 1, N'')
GO
INSERT INTO [dbo].[McGlobalConfig] ([gc_attrname], [gc_attrvalue]) VALUES (N'LicenseKey', N'')
GO
INSERT INTO [dbo].[McGlobalConfig] ([gc_attrname], [gc_attrvalue]) VALUES (N'MaintenanceKey', N'')
GO
INSERT INTO [dbo].[McGlobalConfig] ([gc_attrname], [gc_attrvalue]) VALUES (N'PasswordMinLen', N'8')
GO
INSERT INTO [dbo].[McGlobalConfig] ([gc_attrname], [gc_attrvalue]) VALUES (N'PasswordMaxAge', N'90')
GO
INSERT INTO [dbo].[McGlobalConfig] ([gc_attrname], [gc_attrvalue]) VALUES (N'PasswordMatchRuleCount', N'2')
GO
INSERT INTO [dbo].[McGlobalConfig] ([gc_attrname], [gc_attrvalue]) VALUES (N'PermitSendEnable', N'false')
GO
INSERT INTO [dbo].[McGlobalConfig] ([gc_attrname], [gc_attrvalue]) VALUES (N'PermitSendRetainDays', N'30')
GO
INSERT INTO [dbo].[McGlobalConfig] ([gc_attrname], [gc_attrvalue]) VALUES (N'PermitSendFilterFlag', N'0')
GO
INSERT INTO [dbo].[McGlobalConfig] ([gc_attrname], [gc_attrvalue]) VALUES (N'PermitSendRejectMailApply', N'false')
GO
INSERT INTO [dbo].[McGlobalConfig] ([gc_attrname], [gc_attrvalue]) VALUES (N'PermitSendRejectMailFromAddr', N'')
GO
INSERT INTO [dbo].[McGlobalConfig] ([gc_attrname], [gc_attrvalue]) VALUES (N'PermitSendRejectMailFromName', N'')
GO
INSERT INTO [dbo].[McGlobalConfig] ([gc_attrname], [gc_attrvalue]) VALUES (N'PermitSendRejectMailSubject', N'Rejected: <$src_subject$>')
GO
INSERT INTO [dbo].[McGlobalConfig2] ([gc2_attrname], [gc2_attrvalue]) VALUES (N'PermitSendFilterUrl', N'')
GO
INSERT INTO [dbo].[McGlobalConfig2] ([gc2_attrname], [gc2_attrvalue]) VALUES (N'PermitSendRejectMailBody', N'Your mail to <$rcpt_addr$> was not permitted by <$confirmer_name$> (<$confirmer_addr$>).')
GO
INSERT INTO [dbo].[McGlobalConfig] ([gc_attrname], [gc_attrvalue]) VALUES (N'AvEngine', N'clamav')
GO
INSERT INTO [dbo].[McGlobalConfig] ([gc_attrname], [gc_attrvalue]) VALUES (N'DenyRecvMalware', N'true')
GO
INSERT INTO [dbo].[McGlobalConfig] ([gc_attrname], [gc_attrvalue]) VALUES (N'DenyRecvDangerousScript', N'false')
GO
INSERT INTO [dbo].[McGlobalConfig] ([gc_attrname], [gc_attrvalue]) VALUES (N'UnsafeAttach', N'exe;com;bat;pif;scr;vbs;cmd')
GO
INSERT INTO [dbo].[McGlobalConfig] ([gc_attrname], [gc_attrvalue]) VALUES (N'UnsafeAttach2', N'')
GO
INSERT INTO [dbo].[McGlobalConfig] ([gc_attrname], [gc_attrvalue]) VALUES (N'DenyRecvVbaScript', N'false')
GO
INSERT INTO [dbo].[McGlobalConfig] ([gc_attrname], [gc_attrvalue]) VALUES (N'SpamoutEngineVersion', N'1.0')
GO
INSERT INTO [dbo].[McGlobalConfig] ([gc_attrname], [gc_attrvalue]) VALUES (N'SpamoutCorpusVersion', N'1')
GO
INSERT INTO [dbo].[McGlobalConfig] ([gc_attrname], [gc_attrvalue]) VALUES (N'MassMailAttachRetainDays', N'30')
GO
INSERT INTO [dbo].[McGlobalConfig] ([gc_attrname], [gc_attrvalue]) VALUES (N'ProtectServer', N'0')
GO
INSERT INTO [dbo].[McGlobalConfig] ([gc_attrname], [gc_attrvalue]) VALUES (N'ProtectServerSendQueueThreshold', N'1024')
GO
INSERT INTO [dbo].[McGlobalConfig] ([gc_attrname], [gc_attrvalue]) VALUES (N'RemoveAllMsgRetainDays', N'0')
GO
INSERT INTO [dbo].[McGlobalConfig] ([gc_attrname], [gc_attrvalue]) VALUES (N'UserDefaultMailboxSizeMB', N'')
GO
INSERT INTO [dbo].[McGlobalConfig] ([gc_attrname], [gc_attrvalue]) VALUES (N'UserDefaultFileboxSizeMB', N'')
GO
INSERT INTO [dbo].[McGlobalConfig] ([gc_attrname], [gc_attrvalue]) VALUES (N'MaxSmtpRecvMsgSize', N'20971520')
GO
INSERT INTO [dbo].[McGlobalConfig] ([gc_attrname], [gc_attrvalue]) VALUES (N'MajServerIP', N'127.0.0.1')
GO
INSERT INTO [dbo].[McGlobalConfig] ([gc_attrname], [gc_attrvalue]) VALUES (N'MajListenPort', N'19997')
GO
INSERT INTO [dbo].[McGlobalConfig] ([gc_attrname], [gc_attrvalue]) VALUES (N'MajIPFilter', N'127.0.0.1')
GO
INSERT INTO [dbo].[McGlobalConfig] ([gc_attrname], [gc_attrvalue]) VALUES (N'MajSendFlag', N'0')
GO
INSERT INTO [dbo].[McGlobalConfig] ([gc_attrname], [gc_attrvalue]) VALUES (N'MajRecvFlag', N'1')
GO
INSERT INTO [dbo].[McGlobalConfig] ([gc_attrname], [gc_attrvalue]) VALUES (N'MajSaveFolder', N'')
GO
INSERT INTO [dbo].[McGlobalConfig] ([gc_attrname], [gc_attrvalue]) VALUES (N'MajLogRetainDays', N'365')
GO
INSERT INTO [dbo].[McGlobalConfig] ([gc_attrname], [gc_attrvalue]) VALUES (N'MajMsgRetainDays', N'1825')
GO
INSERT INTO [dbo].[McGlobalConfig] ([gc_attrname], [gc_attrvalue]) VALUES (N'MajEdbCacheMB', N'512')
GO
