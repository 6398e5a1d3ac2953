<%@ WebHandler Language="C#" Class="Talberen.Composer.SolutionHandler" %>
