<?xml version="1.0" encoding="utf-8"?>
<!-- Arkusz raportu podsumowania inwestycji (FRaporty: Podsumowanie *.xml). kolor="0": ponad kosztorys. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8"/>
  <xsl:template match="/Podsumowania/Podsumowanie">
    <html>
      <head>
        <title>Podsumowanie wyników inwestycji</title>
        <style>td { text-align: right; padding: 2px 8px; } td.nazwa { text-align: left; } .k0 { color: red; }</style>
      </head>
      <body>
        <h2>Podsumowanie wyników inwestycji</h2>
        <p>Data: <xsl:value-of select="@data"/>, wartości <xsl:value-of select="@nettobrutto"/></p>
        <table border="1" cellspacing="0">
          <tr><th>Inwestycja</th><th>Wartość kosztorysowa</th><th>Wartość faktur</th><th>Wykonanie</th><th>Wykonanie %</th></tr>
          <xsl:for-each select="Inwestycje/Inwestycja">
            <tr>
              <td class="nazwa"><xsl:value-of select="Nazwa"/></td>
              <td><xsl:value-of select="WartoscKoszt"/></td>
              <td><xsl:value-of select="WartoscFakt"/></td>
              <td class="k{Wykonanie/@kolor}"><xsl:value-of select="Wykonanie"/></td>
              <td class="k{WykonanieProc/@kolor}"><xsl:value-of select="WykonanieProc"/></td>
            </tr>
          </xsl:for-each>
          <tr>
            <th>Razem</th>
            <th><xsl:value-of select="SumaWartoscKoszt"/></th>
            <th><xsl:value-of select="SumaWartoscFakt"/></th>
            <th class="k{SumaWykonanie/@kolor}"><xsl:value-of select="SumaWykonanie"/></th>
            <th class="k{SumaWykonanieProc/@kolor}"><xsl:value-of select="SumaWykonanieProc"/></th>
          </tr>
        </table>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
