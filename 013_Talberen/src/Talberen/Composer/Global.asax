<%@ Application Inherits="Talberen.Composer.Global" %>
