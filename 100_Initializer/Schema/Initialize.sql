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
