<%@ Page Language="C#" Inherits="Talberen.Composer._default" %>
<!DOCTYPE html>
<html>
<head><title>Composer</title></head>
<body></body>
</html>
