<?xml version="1.0" encoding="UTF-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform" xmlns:my="http://schemas.microsoft.com/office/infopath/2003/myXSD/{Colon-Date}" xmlns:xd="http://schemas.microsoft.com/office/infopath/2003">
	<xsl:output method="html" indent="no"/>
	<xsl:template match="my:myFields">
		<html>
			<head>
				<title>View 1</title>
			</head>
			<body>
				<xsl:apply-templates select="*"/>
			</body>
		</html>
	</xsl:template>
	<xsl:template match="*[*]">
		<div>
			<h3><xsl:value-of select="local-name()"/></h3>
			<xsl:apply-templates select="*"/>
		</div>
	</xsl:template>
	<xsl:template match="*">
		<div>
			<span><xsl:value-of select="local-name()"/></span>
			<span class="xdTextBox" xd:binding="{name()}"><xsl:value-of select="."/></span>
		</div>
	</xsl:template>
</xsl:stylesheet>
