<?xml version="1.0" encoding="utf-8"?>
<!-- Arkusz szczegółowego raportu inwestycji (FRaporty: Szczegolowy *.xml). kolor="0": ponad kosztorys. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8"/>
  <xsl:template match="Material|Sprzet">
    <tr>
      <td class="nazwa"><xsl:value-of select="Nazwa"/></td>
      <td class="nazwa"><xsl:value-of select="Jm"/></td>
      <td><xsl:value-of select="IloscKoszt"/></td>
      <td><xsl:value-of select="WartoscKoszt"/></td>
      <td><xsl:value-of select="IloscFakt"/></td>
      <td><xsl:value-of select="WartoscFakt"/></td>
      <td class="k{IloscWykonanie/@kolor}"><xsl:value-of select="IloscWykonanie"/></td>
      <td class="k{IloscProcWykonanie/@kolor}"><xsl:value-of select="IloscProcWykonanie"/></td>
      <td class="k{WartoscWykonanie/@kolor}"><xsl:value-of select="WartoscWykonanie"/></td>
      <td class="k{WatoscProcWykonanie/@kolor}"><xsl:value-of select="WatoscProcWykonanie"/></td>
    </tr>
  </xsl:template>
  <xsl:template name="suma">
    <xsl:param name="opis"/>
    <xsl:param name="koszt"/>
    <xsl:param name="fakt"/>
    <xsl:param name="wyk"/>
    <xsl:param name="proc"/>
    <tr>
      <th class="nazwa"><xsl:value-of select="$opis"/></th>
      <td><xsl:value-of select="$koszt"/></td>
      <td><xsl:value-of select="$fakt"/></td>
      <td class="k{$wyk/@kolor}"><xsl:value-of select="$wyk"/></td>
      <td class="k{$proc/@kolor}"><xsl:value-of select="$proc"/></td>
    </tr>
  </xsl:template>
  <xsl:template match="/Raport/Szczegolowy">
    <html>
      <head>
        <title>Raport szczegółowy: <xsl:value-of select="@nazwa"/></title>
        <style>td { text-align: right; padding: 2px 8px; } .nazwa { text-align: left; } .k0 { color: red; }</style>
      </head>
      <body>
        <h2>Raport szczegółowy dla inwestycji <xsl:value-of select="@nazwa"/></h2>
        <p>Data: <xsl:value-of select="@data"/>, wartości <xsl:value-of select="@nettobrutto"/></p>
        <xsl:variable name="naglowek">
          <tr><th>Nazwa</th><th>Jm</th><th>Ilość kosztorys</th><th>Wartość kosztorys</th><th>Ilość faktury</th><th>Wartość faktury</th>
            <th>Wykonanie ilość</th><th>Wykonanie ilość %</th><th>Wykonanie wartość</th><th>Wykonanie wartość %</th></tr>
        </xsl:variable>
        <h3>Materiały</h3>
        <table border="1" cellspacing="0">
          <xsl:copy-of select="$naglowek"/>
          <xsl:apply-templates select="Materialy/Material"/>
        </table>
        <h3>Sprzęt</h3>
        <table border="1" cellspacing="0">
          <xsl:copy-of select="$naglowek"/>
          <xsl:apply-templates select="Sprzety/Sprzet"/>
        </table>
        <h3>Podsumowanie</h3>
        <table border="1" cellspacing="0">
          <tr><th>Część</th><th>Kosztorys</th><th>Faktury</th><th>Wykonanie</th><th>Wykonanie %</th></tr>
          <xsl:call-template name="suma"><xsl:with-param name="opis">Materiały podstawowe</xsl:with-param>
            <xsl:with-param name="koszt" select="KosztMaterialyPodst"/><xsl:with-param name="fakt" select="FaktMaterialyPodst"/>
            <xsl:with-param name="wyk" select="WykonanieWartMaterialyPodst"/><xsl:with-param name="proc" select="WykonanieWartProcMaterialyPodst"/></xsl:call-template>
          <xsl:call-template name="suma"><xsl:with-param name="opis">Materiały pozostałe</xsl:with-param>
            <xsl:with-param name="koszt" select="KosztMaterialyPozostale"/><xsl:with-param name="fakt" select="FaktMaterialyPozostale"/>
            <xsl:with-param name="wyk" select="WykonanieWartMaterialyPozostale"/><xsl:with-param name="proc" select="WykonanieWartProcMaterialyPozostale"/></xsl:call-template>
          <xsl:call-template name="suma"><xsl:with-param name="opis">Materiały razem</xsl:with-param>
            <xsl:with-param name="koszt" select="KosztMaterialyRazem"/><xsl:with-param name="fakt" select="FaktMaterialyRazem"/>
            <xsl:with-param name="wyk" select="WykonanieWartMaterialyRazem"/><xsl:with-param name="proc" select="WykonanieWartProcMaterialyRazem"/></xsl:call-template>
          <xsl:call-template name="suma"><xsl:with-param name="opis">Sprzęt podstawowy</xsl:with-param>
            <xsl:with-param name="koszt" select="KosztSprzetyPodst"/><xsl:with-param name="fakt" select="FaktSprzetyPodst"/>
            <xsl:with-param name="wyk" select="WykonanieWartSprzetyPodst"/><xsl:with-param name="proc" select="WykonanieWartProcSprzetyPodst"/></xsl:call-template>
          <xsl:call-template name="suma"><xsl:with-param name="opis">Sprzęt pozostały</xsl:with-param>
            <xsl:with-param name="koszt" select="KosztSprzetyPozostale"/><xsl:with-param name="fakt" select="FaktSprzetyPozostale"/>
            <xsl:with-param name="wyk" select="WykonanieWartSprzetyPozostale"/><xsl:with-param name="proc" select="WykonanieWartProcSprzetyPozostale"/></xsl:call-template>
          <xsl:call-template name="suma"><xsl:with-param name="opis">Sprzęt razem</xsl:with-param>
            <xsl:with-param name="koszt" select="KosztSprzetyRazem"/><xsl:with-param name="fakt" select="FaktSprzetyRazem"/>
            <xsl:with-param name="wyk" select="WykonanieWartSprzetyRazem"/><xsl:with-param name="proc" select="WykonanieWartProcSprzetyRazem"/></xsl:call-template>
          <tr>
            <th class="nazwa">Razem</th>
            <th class="k{KosztSuma/@kolor}"><xsl:value-of select="KosztSuma"/></th>
            <th class="k{FaktSuma/@kolor}"><xsl:value-of select="FaktSuma"/></th>
            <th class="k{WartSuma/@kolor}"><xsl:value-of select="WartSuma"/></th>
            <th class="k{WartProcSuma/@kolor}"><xsl:value-of select="WartProcSuma"/></th>
          </tr>
        </table>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
