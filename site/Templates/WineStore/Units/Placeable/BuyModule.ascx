<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.BuyModule, EPiServer.Business.WineStore.UI" %>
<%@ Import Namespace="EPiServer.Business" %>
<div class="buyModule"></div>
<script type="text/javascript">(window.buyModules = window.buyModules || []).push({ serviceUrl: '<%= BuyModuleServiceUrl %>', cartServiceUrl: '<%= CartServiceUrl %>', productCode: '<%= Entry.ID.ToJavaScriptEncoded() %>', productLink: '<%= ProductPageLink.ToJavaScriptEncoded() %>', productName: '<%= ProductDisplayName %>' });</script>
