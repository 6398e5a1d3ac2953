<%@ WebHandler Language="C#" Class="Talberen.Composer.FileUploader" %>
