<%@ Control Language="C#" AutoEventWireup="true" CodeFile="PageMenu.ascx.cs" Inherits="PageMenu" %>
<asp:BulletedList ID="blPageMenu" runat="server" DisplayMode="HyperLink" />
