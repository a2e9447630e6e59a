<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.Newsletter, EPiServer.Business.WineStore.UI" %>
<div class="newsletter" data-service="<%= ServiceUrl %>RegisterEmail">
<%= NewsLetterContent %>
<input type="text" name="newsletterEmail" /> <img src="<%= BaseUrl %>" alt="" /> <input type="text" name="newsletterSecureText" />
</div>
