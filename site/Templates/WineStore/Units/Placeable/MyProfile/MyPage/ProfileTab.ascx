<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.MyProfile.MyPage.ProfileTab, EPiServer.Business.WineStore.UI" %>
