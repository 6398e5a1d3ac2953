<%@ Page Language="C#" Inherits="Talberen.Composer.viewForm" %>
<!DOCTYPE html>
<html>
<head>
  <title>Form preview</title>
  <script type="text/javascript">
<%= fpJS %>
<%= generatedJavascriptFunctions %>
  </script>
</head>
<body></body>
</html>
