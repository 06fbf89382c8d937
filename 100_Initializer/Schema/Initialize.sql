INSERT INTO [dbo].[McGlobalConfig] ([gc_attrname], [gc_attrvalue]) VALUES (N'SchemaVersion', N'744')
GO
INSERT INTO [dbo].[McGlobalConfig] ([gc_attrname], [gc_attrvalue]) VALUES (N'MceVersion', N'7.0')
GO
INSERT INTO [dbo].[McGlobalConfig] ([gc_attrname], [gc_attrvalue]) VALUES (N'PasswordMinLen', N'8')
GO
INSERT INTO [dbo].[McGlobalConfig] ([gc_attrname], [gc_attrvalue]) VALUES (N'PasswordMaxAge', N'90')
GO
INSERT INTO [dbo].[McGlobalConfig] ([gc_attrname], [gc_attrvalue]) VALUES (N'PasswordMatchRuleCount', N'2')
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
INSERT INTO [dbo].[McGlobalConfig] ([gc_attrname], [gc_attrvalue]) VALUES (N'MajCurrentChange', N'0')
GO
INSERT INTO [dbo].[McSmtpR] ([sr_id], [sr_name], [sr_ssl_certname]) VALUES ('4c8e3f0a-2d6b-4f1e-9a57-0b3c1d2e5f60', N'SMTP Receive', N'')
GO
