INSERT INTO [dbo].[McGlobalConfig] ([gc_attrname], [gc_attrvalue]) VALUES (N'SchemaVersion', N'744')
GO
