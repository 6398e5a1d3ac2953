<%@ WebHandler Language="C#" Class="Talberen.Composer.ImageHandler" %>
