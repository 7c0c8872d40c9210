<%@ Application Codebehind="Global.asax.cs" Inherits="Ads.MvcApplication" Language="C#" %>
