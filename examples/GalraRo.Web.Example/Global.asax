<%@ Application Inherits="GalraRo.Web.Example.MvcApplication" Language="C#" %>
