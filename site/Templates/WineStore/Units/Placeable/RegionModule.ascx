<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.RegionModule, EPiServer.Business.WineStore.UI" %>
<%@ Register TagPrefix="Mediachase" Namespace="Mediachase.Commerce.Website.Controls" Assembly="Mediachase.Commerce" %>
<h2><%= RegionName %></h2>
<Mediachase:MetaImage ID="PrimaryImage" runat="server" ImageUrl='<%# RegionImages == null || RegionImages.Image.Length == 0 ? string.Empty : RegionImages.Image[0].Url %>' />
<%= RegionDescription %>
