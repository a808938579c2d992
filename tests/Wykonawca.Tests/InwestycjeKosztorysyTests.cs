/*
 * These tests drive the investment and estimate windows inside a running main window on a fresh
 * database. Windows are reached through FMain's fInwestycje and fKosztorysy, and their controls
 * through Pomoc.Pole. Dialogs are answered in callbacks, and message texts are compared with the
 * form resources. FMain keeps the active investment in static fields. UstawAktywnaInwestycje
 * changes it, and the estimate window checks it before it loads a file.
 */
using System;
using System.Windows.Forms;
using Wykonawca;
using Xunit;

namespace Wykonawca.Tests
{
    // Okna inwestycji i kosztorysów w działającym programie.
    public class InwestycjeKosztorysyTests
    {
        /// <summary>
        /// The helper fills in the name and confirms the new-investment dialog; any other dialog,
        /// such as a limit message, is answered with OK. The texts it collects are added to
        /// komunikaty.
        /// </summary>
        static void NowaInwestycja(FInwestycje fInw, string nazwa, System.Collections.Generic.List<string> komunikaty)
        {
            komunikaty.AddRange(Pomoc.Odpowiadaj(() => fInw.NowaInwestycja(), f =>
            {
                if (f is FNowaInwestyja)
                {
                    Pomoc.Pole<TextBox>(f, "tbNazwa").Text = nazwa;
                    Pomoc.Klik(f, "btnDodaj");
                }
                else Pomoc.OK(f);
            }));
        }

        [Fact]
        public void Inwestycje_NowaEdycjaUsuniecieAktywnaSortowanie()
        {
            string path = Pomoc.NowaBaza(true);
            FMain f = OknoGlowneTests.Start(Pomoc.Plik(".xml"));
            Assert.True(f.OtworzBaze(path));
            FInwestycje fInw = f.fInwestycje;
            ListView lv = Pomoc.Pole<ListView>(fInw, "lvInwestycje");
            var komunikaty = new System.Collections.Generic.List<string>();

            NowaInwestycja(fInw, "Szkoła", komunikaty);
            NowaInwestycja(fInw, "Biurowiec", komunikaty);
            NowaInwestycja(fInw, "Magazyn", komunikaty);
            Assert.Empty(komunikaty);
            Assert.Equal(3, lv.Items.Count);
            // The last investment created becomes the active one.
            Assert.Equal("Magazyn", FMain.inwestycjaAktywna.Nazwa);

            // wersja niezarejestrowana: czwarta odmówiona
            NowaInwestycja(fInw, "Hala", komunikaty);
            Assert.Equal(new[] { Utils.GetFormResource("SHAREWARE_INWEST_LIMIT") }, komunikaty);
            Assert.Equal(3, lv.Items.Count);

            // sortowanie po nazwie w obu kierunkach
            Pomoc.Wywolaj(fInw, "lvInwestycje_ColumnClick", lv, new ColumnClickEventArgs(0));
            string pierwsza = lv.Items[0].Text;
            // A second click on the same column reverses the order, so the first of the three
            // names ends up last.
            Pomoc.Wywolaj(fInw, "lvInwestycje_ColumnClick", lv, new ColumnClickEventArgs(0));
            Assert.NotEqual(pierwsza, lv.Items[0].Text);
            Assert.Equal(pierwsza, lv.Items[2].Text);

            // edycja: stan Zakończona
            FInwestycje.LVIInwestycje szkola = null;
            foreach (FInwestycje.LVIInwestycje item in lv.Items) if (item.Nazwa == "Szkoła") szkola = item;
            szkola.Selected = true;
            Pomoc.Odpowiadaj(() => fInw.ModyfikujInwestycje(), d =>
            {
                Pomoc.Pole<TextBox>(d, "tbOpis").Text = "Szkoła podstawowa";
                // Index 2 of the state combo is the state shown as "Zakończona" and stored as 2.
                Pomoc.Pole<ComboBox>(d, "cbStan").SelectedIndex = 2;
                Pomoc.Klik(d, "btnDodaj");
            });
            CInwestycja inw = new CInwestycja();
            inw.ID = szkola.ID;
            inw.Select();
            Assert.Equal(2, inw.Stan);
            Assert.Equal("Szkoła podstawowa", inw.Opis);
            Assert.Equal("Zakończona", szkola.SubItems[4].Text);

            // ustaw aktywną
            szkola.Selected = true;
            fInw.UstawAktywna();
            Assert.Equal(szkola.ID, FMain.IDAktywnaInwestycja);

            // usunięcie (lista odświeżona przy ustawieniu aktywnej)
            foreach (FInwestycje.LVIInwestycje item in lv.Items) if (item.Nazwa == "Szkoła") item.Selected = true;
            Pomoc.Odpowiadaj(() => fInw.UsunInwestycje(), Pomoc.OK);
            Assert.Equal(2, lv.Items.Count);
            Assert.Equal(2, (int)DataBase.ExecuteScalar("SELECT COUNT(*) FROM Inwestycje"));
            // After the active investment is deleted, the first remaining row becomes active.
            Assert.Equal(((FInwestycje.LVIInwestycje)lv.Items[0]).ID, FMain.IDAktywnaInwestycja);
            f.Close();
        }

        [Fact]
        public void Kosztorysy_ImportListaNakladowMSIUsuniecie()
        {
            string path = Pomoc.NowaBaza(true);
            CInwestycja inw = CInwestycja.CreateInwestycja("Dom", "", "2026-01-01", "2026-06-30", 1);
            // Dom is in state 1 and can take estimates; Altana is in state 2 and must refuse them.
            CInwestycja zak = CInwestycja.CreateInwestycja("Altana", "", "2026-01-01", "2026-06-30", 2);
            FMain f = OknoGlowneTests.Start(Pomoc.Plik(".xml"));
            Assert.True(f.OtworzBaze(path));
            FKosztorysy fK = f.fKosztorysy;
            ListView lvK = Pomoc.Pole<ListView>(fK, "lvKosztorysy");
            ListView lvN = Pomoc.Pole<ListView>(fK, "lvNaklady");
            // The file dialog gets a preset file name, which Pomoc.Otworz accepts when the dialog
            // opens.
            Pomoc.Pole<OpenFileDialog>(fK, "openFileDialog1").FileName = DaneTests.PlikAth();

            // zakończona inwestycja odmawia
            f.fInwestycje.UstawAktywnaInwestycje(zak.ID);
            var komunikaty = Pomoc.Odpowiadaj(() => fK.WczytajKosztorys(), Pomoc.Otworz);
            Assert.Equal(new[] { Utils.GetFormResource("WARNING_INWESTYCJA_ZAKONCZONA") }, komunikaty);
            Assert.Empty(lvK.Items);

            f.fInwestycje.UstawAktywnaInwestycje(inw.ID);
            // plik z błędną ilością: komunikat i nic nie zapisane
            string zly = Pomoc.Plik(".ath");
            // A non-numeric il= value must fail the whole import, so no estimate row is saved.
            System.IO.File.WriteAllText(zly, "[KOSZTORYS ATHENASOFT]\r\npr=Norma\r\n[RMS ZEST 1]\r\nty=M\r\nna=Cement\r\njm=t\r\nil=dużo\r\n");
            string dobry = Pomoc.Pole<OpenFileDialog>(fK, "openFileDialog1").FileName;
            Pomoc.Pole<OpenFileDialog>(fK, "openFileDialog1").FileName = zly;
            komunikaty = Pomoc.Odpowiadaj(() => fK.WczytajKosztorys(), Pomoc.Otworz);
            Assert.Equal(new[] { Utils.GetFormResource("ERR_KOSZTORYS_WCZYTYWANIE") }, komunikaty);
            Assert.Equal(0, (int)DataBase.ExecuteScalar("SELECT COUNT(*) FROM Kosztorysy"));
            Pomoc.Pole<OpenFileDialog>(fK, "openFileDialog1").FileName = dobry;
            komunikaty = Pomoc.Odpowiadaj(() => fK.WczytajKosztorys(), Pomoc.Otworz);
            Assert.Empty(komunikaty);
            Assert.Single(lvK.Items);
            // The estimate value is the netto sum 300.50 + 50 = 350.50.
            Assert.Equal("350,50", lvK.Items[0].SubItems[3].Text);
            Assert.Equal("350,50", Pomoc.Pole<Label>(fK, "labWartoscVal").Text);

            lvK.Items[0].Selected = true;
            Pomoc.Wywolaj(fK, "lvKosztorysy_SelectedIndexChanged", lvK, EventArgs.Empty);
            // The default materials view shows only the merged cement group, with 1.5 + 2.25 shown
            // with four decimals.
            Assert.Single(lvN.Items);
            Assert.Equal("Cement portlandzki", lvN.Items[0].Text);
            Assert.Equal("3,7500", lvN.Items[0].SubItems[1].Text);

            // sprzęt z menu okna głównego
            Pomoc.Wywolaj(f, "miKosztFiltr_Click", f.miKosztSprz, EventArgs.Empty);
            Assert.True(fK.tbbSprz.Pushed);
            Assert.Equal("Koparka", lvN.Items[0].Text);

            lvK.Items[0].Selected = true;
            komunikaty = Pomoc.Odpowiadaj(() => fK.UsunKosztorys(), Pomoc.OK);
            Assert.Empty(lvK.Items);
            // Deleting the estimate also removes its nakłady.
            Assert.Equal(0, (int)DataBase.ExecuteScalar("SELECT COUNT(*) FROM Naklady"));
            f.Close();
        }
    }
}
