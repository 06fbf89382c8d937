<%@ WebHandler Language="C#" Class="Mail_PermitSend_Download" %>
