<%@ Control Language="C#" AutoEventWireup="true" Inherits="EPiServer.Business.WineStore.UI.Templates.WineStore.Units.Placeable.Newsletter, EPiServer.Business.WineStore.UI" %>
<div class="newsletter" data-service-url="<%= ServiceUrl %>" data-invalid-email-text="<%: Translate("/WineStore/register/invalidemailformat") %>" data-invalid-code-text="<%: Translate("/WineStore/Newsletter/InvalidSecureCode") %>" data-signed-up-text="<%: Translate("/WineStore/Newsletter/SignedUp") %>" data-failed-text="<%: Translate("/WineStore/Newsletter/Failed") %>">
<%= NewsLetterContent %>
<label><%: Translate("/WineStore/Newsletter/Email") %> <input type="text" name="newsletterEmail" /></label>
<img class="captcha" src="<%= BaseUrl %>" alt="" />
<label><%: Translate("/WineStore/Newsletter/SecureText") %> <input type="text" name="newsletterSecureText" /></label>
<input type="button" class="newsletterSignUp" value="<%: Translate("/WineStore/Newsletter/SignUp") %>" />
<p class="newsletterMessage"></p>
</div>
