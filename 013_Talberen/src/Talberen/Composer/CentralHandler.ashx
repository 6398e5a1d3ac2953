<%@ WebHandler Language="C#" Class="Talberen.Composer.CentralHandler" %>
