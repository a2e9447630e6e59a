<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.MyProfile.MyPage.AccountInfo, EPiServer.Business.WineStore.UI" %>
<%= Contact == null ? string.Empty : Contact.FullName %><br />
<%= Contact == null ? string.Empty : Contact.Email %><br />
<a href="<%= EditSettingPageLink %>">Edit settings</a>
