/*
 * Checks the XML reports written by FRaporty and the AddColumnDlg formula dialog. Raport opens
 * FRaporty for an investment ID (0 lists a single report), selects a row, deletes older files with
 * the same prefix, clicks btnWybierz and expects exactly one new XML file. It then loads the
 * stylesheet named in that file's xml-stylesheet instruction and transforms the report to HTML.
 * The report test fills a database with an estimate read from an ATH file, a CNakladWyn linked to
 * its cement group, and an invoice with one linked item and two other items. It compares
 * comma-decimal strings and kolor attributes.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Xsl;
using Wykonawca;
using Xunit;

namespace Wykonawca.Tests
{
    // Raporty XML (FRaporty) i okno kolumny wyliczanej (AddColumnDlg).
    public class RaportyTests
    {
        // raport wybrany w FRaporty; zwraca zapisany plik XML
        static XmlDocument Raport(int IDInw, string nazwa, int iRaport, string prefiks)
        {
            FRaporty f = new FRaporty(IDInw, nazwa);
            f.Show();
            ListView lv = Pomoc.Pole<ListView>(f, "lvRaporty");
            // Index 0 is used for Podsumowanie and index 1 for Szczegolowy; with IDInw 0 only one
            // row exists.
            Assert.Equal(IDInw == 0 ? 1 : 2, lv.Items.Count);
            lv.Items[iRaport].Selected = true;
            // Removing older files lets the single-file assertion find exactly the file this click
            // produced.
            foreach (string stary in Directory.GetFiles(Utils.GetRaportyDir(), prefiks + "*.xml")) File.Delete(stary);
            Pomoc.Klik(f, "btnWybierz");
            f.Close();
            string[] pliki = Directory.GetFiles(Utils.GetRaportyDir(), prefiks + "*.xml");
            Assert.Single(pliki);
            XmlDocument doc = new XmlDocument();
            doc.Load(pliki[0]);

            // arkusz leży obok raportu i daje tabelę HTML
            XslCompiledTransform xsl = new XslCompiledTransform();
            // For a value like type="text/xsl" href="r.xsl" splitting on quotes gives ["type=",
            // "text/xsl", " href=", "r.xsl", ""], so index 3 is the stylesheet name when type
            // comes before href.
            xsl.Load(Path.Combine(Utils.GetRaportyDir(), ((XmlProcessingInstruction)doc.SelectSingleNode("/processing-instruction('xml-stylesheet')")).Value.Split('"')[3]));
            StringWriter html = new StringWriter();
            xsl.Transform(doc, null, html);
            // Only checks that a table element appears in the output.
            Assert.Contains("<table", html.ToString());
            return doc;
        }

        static string W(XmlDocument doc, string xpath)
        {
            // An XPath matching nothing returns null, so the call throws and fails the test.
            return doc.SelectSingleNode(xpath).InnerText;
        }

        static string Kolor(XmlDocument doc, string xpath)
        {
            return doc.SelectSingleNode(xpath).Attributes["kolor"].Value;
        }

        [Fact]
        public void Raporty_PodsumowanieISzczegolowyZapisaneObokArkuszy()
        {
            Pomoc.NowaBaza(true);
            CInwestycja inw = CInwestycja.CreateInwestycja("Dom", "", "2026-01-01", "2026-06-30", 1);
            CKosztorys k = new CKosztorys();
            k.IDInw = inw.ID;
            k.WczytajKosztorys(DaneTests.PlikAth());
            k.SaveToDb();
            CNaklad cement = k.GetMatchinGroup("M", "Cement portlandzki", "t");
            // Planned quantity 3.75 and value 300.5 feed the expected report figures below.
            CNakladWyn nw = CNakladWyn.CreateNakladWyn(inw.ID, "M", "Cement", "t", 3.75, 300.5, false);
            CPowiazanie.CreatePowiazanie(cement.ID, nw.ID);
            CFakturaNag fn = CFakturaNag.CreateFakturaNag("2026-03-01", "F/1");
            CFakturaPoz.CreateFakturaPoz(fn.ID, "1", nw.ID, 4, 320);
            CFakturaPozInne.CreateFakturaPozInne(fn.ID, inw.ID, "M", 10);
            CFakturaPozInne.CreateFakturaPozInne(fn.ID, inw.ID, "S", 20);

            XmlDocument p = Raport(inw.ID, "Dom", 0, "Podsumowanie");
            Assert.Equal("netto", p.SelectSingleNode("//Podsumowanie/@nettobrutto").Value);
            Assert.Equal("Dom", W(p, "//Inwestycja/Nazwa"));
            Assert.Equal("300,50", W(p, "//Inwestycja/WartoscKoszt"));
            // The expected 350,00 equals the invoice item 320 plus the other items 10 and 20.
            Assert.Equal("350,00", W(p, "//Inwestycja/WartoscFakt"));
            // 49,50 equals 350,00 − 300,50.
            Assert.Equal("49,50", W(p, "//Inwestycja/Wykonanie"));
            Assert.Equal("0", Kolor(p, "//Inwestycja/Wykonanie"));
            // Formatted with "N" in the current culture; 350 / 300.5 × 100 ≈ 116.47.
            Assert.Equal((350.0 / 300.5 * 100).ToString("N"), W(p, "//Inwestycja/WykonanieProc"));
            Assert.Equal("0", Kolor(p, "//SumaWykonanieProc"));

            XmlDocument s = Raport(inw.ID, "Dom", 1, "Szczegolowy");
            Assert.Equal("Dom", s.SelectSingleNode("//Szczegolowy/@nazwa").Value);
            Assert.Equal("Cement", W(s, "//Materialy/Material/Nazwa"));
            Assert.Equal("4,0000", W(s, "//Material/IloscFakt"));
            Assert.Equal("320,00", W(s, "//Material/WartoscFakt"));
            // 0,2500 equals invoiced quantity 4 minus planned 3.75.
            Assert.Equal("0,2500", W(s, "//Material/IloscWykonanie"));
            Assert.Equal("0", Kolor(s, "//Material/IloscWykonanie"));
            Assert.Empty(s.SelectNodes("//Sprzety/Sprzet"));
            Assert.Equal("10,00", W(s, "//FaktMaterialyPozostale"));
            Assert.Equal("50,00", W(s, "//KosztSprzetyPozostale"));
            // 350,50 equals 300,50 plus the 50,00 of KosztSprzetyPozostale.
            Assert.Equal("350,50", W(s, "//KosztSuma"));
            Assert.Equal("350,00", W(s, "//FaktSuma"));
            // 350,00 − 350,50 gives −0,50, and this negative value carries kolor 1 where the
            // earlier checks expect 0.
            Assert.Equal("-0,50", W(s, "//WartSuma"));
            Assert.Equal("1", Kolor(s, "//WartSuma"));

            // bez wybranej inwestycji: tylko podsumowanie
            XmlDocument bez = Raport(0, "", 0, "Podsumowanie");
            // With no investment chosen the sum still equals 300,50, as this database holds only
            // the one investment.
            Assert.Equal("300,50", W(bez, "//SumaWartoscKoszt"));
        }

        [Fact]
        public void AddColumnDlg_TypPolaIBledyFormuly()
        {
            AddColumnDlg d = new AddColumnDlg();
            // A new dialog reports INTTYPE as its third field type.
            Assert.Equal(coljob.INTTYPE, d.GetFieldTypes()[2]);
            d.SetFields(coljob.FLOATTYPE, coljob.FLOATTYPE, coljob.DATETYPE);
            Assert.Equal(new[] { coljob.FLOATTYPE, coljob.FLOATTYPE, coljob.DATETYPE }, d.GetFieldTypes());
            d.SetFields(0, 0, coljob.STRINGTYPE);
            Assert.Equal(coljob.STRINGTYPE, d.GetFieldTypes()[2]);

            // UsedFieldsCount is static; UpdateErrors shows it in lFieldsCount when the error list
            // is empty.
            coljob.UsedFieldsCount = 3;
            d.UpdateErrors(new ArrayList(), "Ilosc*Cena");
            Assert.Equal("Ilosc*Cena", Pomoc.Pole<TextBox>(d, "tbFormula").Text);
            Assert.Equal("3", Pomoc.Pole<Label>(d, "lFieldsCount").Text);
            Assert.Equal("", Pomoc.Pole<TextBox>(d, "tbErrors").Text);

            // With any error, tbErrors shows a fixed message instead of the list, and lFieldsCount
            // is cleared.
            d.UpdateErrors(new ArrayList(new[] { "nieznane pole" }), "Ilosc*");
            Assert.Equal("Znaleziono błędy!", Pomoc.Pole<TextBox>(d, "tbErrors").Text);
            Assert.Equal("", Pomoc.Pole<Label>(d, "lFieldsCount").Text);
        }
    }
}
