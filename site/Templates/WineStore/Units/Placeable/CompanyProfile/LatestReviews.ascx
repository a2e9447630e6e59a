<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.CompanyProfile.LatestReviews, EPiServer.Business.WineStore.UI" %>
