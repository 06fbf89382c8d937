<%@ Control Language="C#" Inherits="Help_HelpLinkButtonControl" AutoEventWireup="true" %>
<span data-url="<%= HttpUtility.HtmlAttributeEncode(helpUrl) %>"><asp:Image ID="Image1" runat="server" ImageUrl="~/Images/help.gif" AlternateText="" />
<asp:LinkButton ID="HekpLinkButton" runat="server" Text="Help" OnClientClick="window.open(this.parentNode.getAttribute('data-url'), 'help'); return false;" /></span>
