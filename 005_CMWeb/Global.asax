<%@ Application Inherits="CMWeb.MvcApplication" Language="C#" %>
