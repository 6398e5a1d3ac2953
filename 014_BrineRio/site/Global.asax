<%@ Application Inherits="BrineRio.Global" %>
