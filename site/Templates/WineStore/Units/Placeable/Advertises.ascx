<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.Advertises, EPiServer.Business.WineStore.UI" %>
<%= FirstAdvertise %>
<%= SecondAdvertise %>
