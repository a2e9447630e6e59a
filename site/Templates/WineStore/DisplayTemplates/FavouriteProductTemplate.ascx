<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.DisplayTemplates.FavouriteProductTemplate, EPiServer.Business.WineStore.UI" %>
<a href="<%# ProductDetailUrl %>"><%# Mediachase.Commerce.Website.Helpers.StoreHelper.GetEntryDisplayName(Entry) %></a>
Rating: <%# Round05RatedValue %>
