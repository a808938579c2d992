/*
 * These tests drive the result-nakład window, where nakłady loaded from estimates are moved into
 * result nakłady or assigned to them. Start loads the sample .ath file into an investment in state
 * 1 and makes that investment active. It also refreshes the window, so the source list holds the
 * cement and equipment groups. Each step checks the tree, the source list, the value labels and
 * the Powiazania and NakladyWyn rows together.
 */
using System;
using System.Windows.Forms;
using ExtendedListViews;
using Wykonawca;
using Xunit;

namespace Wykonawca.Tests
{
    // Nakłady wynikowe (FNakladyWyn, FNowyNaklad, FEdycjaNaklad) w działającym programie.
    public class NakladyWynTests
    {
        /// <summary>
        /// The ExecuteScalar result is cast to int, so this helper is only for COUNT(*) queries.
        /// </summary>
        static int Ile(string sql)
        {
            return (int)DataBase.ExecuteScalar(sql);
        }

        // baza z inwestycją w realizacji i wczytanym kosztorysem; okno główne z tą inwestycją aktywną
        internal static FMain Start(out CInwestycja inw)
        {
            string path = Pomoc.NowaBaza(true);
            inw = CInwestycja.CreateInwestycja("Dom", "", "2026-01-01", "2026-06-30", 1);
            CKosztorys k = new CKosztorys();
            k.IDInw = inw.ID;
            k.WczytajKosztorys(DaneTests.PlikAth());
            k.SaveToDb();
            FMain f = OknoGlowneTests.Start(Pomoc.Plik(".xml"));
            Assert.True(f.OtworzBaze(path));
            // The investment is made active before the refresh, so the window loads that
            // investment's nakłady.
            f.fInwestycje.UstawAktywnaInwestycje(inw.ID);
            f.fNakladyWyn.RefreshNakladyForm();
            return f;
        }

        static void Zaznacz(TreeListView tlv, TreeListNode node)
        {
            // A node is selected through the tree's SelectNode method, as a click on it would.
            Pomoc.Wywolaj(tlv, "SelectNode", node);
        }

        [Fact]
        public void NakladyWyn_PrzeniesPrzypiszNowyZmienUsunOK()
        {
            CInwestycja inw;
            FMain f = Start(out inw);
            FNakladyWyn fN = f.fNakladyWyn;
            ListView lvSrc = Pomoc.Pole<ListView>(fN, "lvNaklSrc");
            TreeListView tlv = Pomoc.Pole<TreeListView>(fN, "tlvNaklWyn");

            Assert.Single(lvSrc.Items);
            Assert.Equal("Cement portlandzki", lvSrc.Items[0].Text);
            // The materials value is the cement group, 300.50; the value of all sources is 300.50
            // + 50 = 350.50.
            Assert.Equal("300,50", Pomoc.Pole<Label>(fN, "labNakSrtWartVal").Text);
            Assert.Equal("350,50", Pomoc.Pole<Label>(fN, "labNakSrtWszyVal").Text);

            // Przenieś: źródło staje się nakładem wynikowym
            lvSrc.Items[0].Selected = true;
            // Moving a source creates one result nakład with that source as its only child, plus
            // one link.
            Pomoc.Klik(fN, "btnPrzenies");
            Assert.Empty(lvSrc.Items);
            Assert.Single(tlv.Nodes);
            Assert.Single(tlv.Nodes[0].Nodes);
            Assert.Equal(1, Ile("SELECT COUNT(*) FROM NakladyWyn WHERE IDInw=" + inw.ID));
            Assert.Equal(1, Ile("SELECT COUNT(*) FROM Powiazania"));
            Assert.Equal("300,50", Pomoc.Pole<Label>(fN, "labNakWynWartVal").Text);
            // The percentage label is Utils.Percentage of the result value against all sources,
            // formatted with "F".
            Assert.Equal(Utils.Percentage(300.5, 350.5).ToString("F"), Pomoc.Pole<Label>(fN, "labNakWynProcVal").Text);

            // znacznik OK zapisany i widoczny po odświeżeniu
            Zaznacz(tlv, tlv.Nodes[0]);
            ((CheckBox)tlv.Nodes[0].SubItems[0].ItemControl).Checked = true;
            // The refresh reloads the tree from the database, so the ticked box afterwards shows
            // the OK flag was stored.
            fN.RefreshNakladyForm();
            Assert.True(((CheckBox)tlv.Nodes[0].SubItems[0].ItemControl).Checked);

            // Usuń źródło: wraca do nieprzypisanych
            Zaznacz(tlv, tlv.Nodes[0].Nodes[0]);
            // Deleting a child node removes its link and sends the source back to the unassigned
            // list.
            Pomoc.Klik(fN, "btnUsun");
            Assert.Single(lvSrc.Items);
            Assert.Equal(0, Ile("SELECT COUNT(*) FROM Powiazania"));

            // Nowy nakład wynikowy i przypisanie do niego źródła
            Pomoc.Odpowiadaj(() => fN.NowyNaklad(), d =>
            {
                Pomoc.Pole<TextBox>(d, "tbNazwa").Text = "Cement";
                Pomoc.Pole<TextBox>(d, "tbJm").Text = "kg";
                Pomoc.Klik(d, "btnDodaj");
            });
            Assert.Equal(2, tlv.Nodes.Count);
            TreeListNode cement = null;
            foreach (TreeListNode n in tlv.Nodes) if (n.Text == "Cement") cement = n;
            lvSrc.Items[0].Selected = true;
            Zaznacz(tlv, cement);
            // The selected source is assigned to the selected result nakład, which creates one
            // link.
            Pomoc.Klik(fN, "btnPrzypisz");
            Assert.Single(cement.Nodes);
            Assert.Equal(1, Ile("SELECT COUNT(*) FROM Powiazania"));

            // Zmień: wartość i ilość skopiowane ze źródeł
            Zaznacz(tlv, cement);
            Pomoc.Odpowiadaj(() => fN.ZmienNaklad(), d =>
            {
                // The copy buttons take the quantity and value from the assigned sources, 3.75 and
                // 300.5.
                Pomoc.Klik(d, "btnKopIlosc");
                Pomoc.Klik(d, "btnKopWart");
                Pomoc.Klik(d, "btnDodaj");
            });
            Assert.Equal(300.5, DataBase.ExecuteScalarDouble("SELECT Wartosc FROM NakladyWyn WHERE Nazwa='Cement'"), 6);
            Assert.Equal(3.75, DataBase.ExecuteScalarDouble("SELECT Ilosc FROM NakladyWyn WHERE Nazwa='Cement'"), 6);
            Assert.Equal("300,50", cement.SubItems[3].Text);
            // Both result nakłady now count: the moved cement group's 300.50 plus the new Cement's
            // 300.50 = 601,00.
            Assert.Equal("601,00", Pomoc.Pole<Label>(fN, "labNakWynWartVal").Text);
            // Enter przy pustym polu ilości: zero w formacie programu
            Pomoc.Odpowiadaj(() => fN.ZmienNaklad(), d =>
            {
                // An empty quantity is saved as zero.
                Pomoc.Pole<TextBox>(d, "tbIlosc").Text = "";
                Pomoc.Klik(d, "btnDodaj");
            });
            Assert.Equal(0, DataBase.ExecuteScalarDouble("SELECT Ilosc FROM NakladyWyn WHERE Nazwa='Cement'"), 6);

            // Usuń nakład wynikowy: jego źródła wracają
            Zaznacz(tlv, cement);
            // Deleting a result nakład frees its sources, and its row is removed.
            Pomoc.Klik(fN, "btnUsun");
            Assert.Single(tlv.Nodes);
            Assert.Single(lvSrc.Items);
            Assert.Equal(0, Ile("SELECT COUNT(*) FROM NakladyWyn WHERE Nazwa='Cement'"));

            // Usuń wszystkie
            Pomoc.Odpowiadaj(() => fN.UsunWszystkieNaklady(), Pomoc.OK);
            Assert.Empty(tlv.Nodes);
            Assert.Equal(0, Ile("SELECT COUNT(*) FROM NakladyWyn"));

            // filtr M/S: menu okna głównego i pasek narzędzi w zgodzie
            Pomoc.Wywolaj(f, "miNakladFiltr_Click", f.miNakladSprzet, EventArgs.Empty);
            // The main menu's equipment item must push the toolbar button and show the equipment
            // source.
            Assert.True(fN.tbbSprz.Pushed);
            Assert.Equal("Koparka", lvSrc.Items[0].Text);
            fN.tbbMat.Pushed = true;
            // The toolbar handler is called by hand after setting Pushed; the main menu checks
            // must follow it.
            Pomoc.Wywolaj(fN, "toolBar_ButtonClick", null, new ToolBarButtonClickEventArgs(fN.tbbMat));
            Assert.True(f.miNakladMater.Checked);
            Assert.False(f.miNakladSprzet.Checked);
            f.Close();
        }

        [Fact]
        public void NakladyWyn_RowneNazwyIZnacznikOKNiezaznaczonegoWiersza()
        {
            CInwestycja inw;
            FMain f = Start(out inw);
            FNakladyWyn fN = f.fNakladyWyn;
            ListView lvSrc = Pomoc.Pole<ListView>(fN, "lvNaklSrc");
            TreeListView tlv = Pomoc.Pole<TreeListView>(fN, "tlvNaklWyn");
            // A second source with the same name but unit kg and no estimate (ID 0) is added,
            // worth 50.
            CNaklad.CreateNaklad(inw.ID, 0, "M", "Cement portlandzki", "kg", 100, 50);
            fN.RefreshNakladyForm();

            // ta sama nazwa, inna jednostka: obie pozycje i ich suma
            Assert.Equal(2, lvSrc.Items.Count);
            // Both sources are listed separately, and together they are worth 300.50 + 50 =
            // 350.50.
            Assert.Equal("350,50", Pomoc.Pole<Label>(fN, "labNakSrtWartVal").Text);

            // przeniesione jako dwa nakłady wynikowe o równych nazwach
            foreach (ListViewItem item in lvSrc.Items) item.Selected = true;
            Pomoc.Klik(fN, "btnPrzenies");
            Assert.Equal(2, tlv.Nodes.Count);
            fN.RefreshNakladyForm();
            // After a reload, the tree must still have two result nakłady, so equal names are not
            // merged.
            Assert.Equal(2, tlv.Nodes.Count);

            // znacznik OK wiersza innego niż zaznaczony trafia do jego rekordu i zostaje po sortowaniu
            TreeListNode drugi = tlv.Nodes[1];
            Zaznacz(tlv, tlv.Nodes[0]);
            ((CheckBox)drugi.SubItems[0].ItemControl).Checked = true;
            // The row ticked is not the selected one; the OK flag must land on that row's own
            // record only.
            Assert.Equal(1, Ile("SELECT COUNT(*) FROM NakladyWyn WHERE OK=1 AND ID=" + Pomoc.Pole<int>(drugi, "ID")));
            Assert.Equal(1, Ile("SELECT COUNT(*) FROM NakladyWyn WHERE OK=1"));
            // After sorting, the tick must stay with the same row.
            Pomoc.Wywolaj(fN, "SortNakladyWynTrg");
            Assert.True(((CheckBox)drugi.SubItems[0].ItemControl).Checked);
            f.Close();
        }

        [Fact]
        public void NakladyWyn_LimitIZakonczonaInwestycjaOdmawiaja()
        {
            CInwestycja inw;
            FMain f = Start(out inw);
            FNakladyWyn fN = f.fNakladyWyn;
            ListView lvSrc = Pomoc.Pole<ListView>(fN, "lvNaklSrc");
            for (int i = 0; i < 10; i++)
                CNakladWyn.CreateNakladWyn(inw.ID, "M", "Nakład " + i, "szt", 1, 1, false);
            fN.RefreshNakladyForm();

            var komunikaty = Pomoc.Odpowiadaj(() => fN.NowyNaklad(), Pomoc.OK);
            lvSrc.Items[0].Selected = true;
            komunikaty.AddRange(Pomoc.Odpowiadaj(() => Pomoc.Klik(fN, "btnPrzenies"), Pomoc.OK));
            // Both New and Move must be refused with the same limit message, and the count stays
            // at 10.
            Assert.Equal(new[] { Utils.GetFormResource("SHAREWARE_NAKLADY_LIMIT"), Utils.GetFormResource("SHAREWARE_NAKLADY_LIMIT") }, komunikaty);
            Assert.Equal(10, Ile("SELECT COUNT(*) FROM NakladyWyn"));

            // Only the in-memory active investment is set to state 2; the database still holds
            // state 1. Delete-all must refuse all the same.
            FMain.inwestycjaAktywna.Stan = 2;
            komunikaty = Pomoc.Odpowiadaj(() => fN.UsunWszystkieNaklady(), Pomoc.OK);
            Assert.Equal(new[] { Utils.GetFormResource("WARNING_INWESTYCJA_ZAKONCZONA") }, komunikaty);
            Assert.Equal(10, Ile("SELECT COUNT(*) FROM NakladyWyn"));
            f.Close();
        }
    }
}
