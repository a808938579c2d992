/*
 * These tests drive the invoice windows inside a running main window. Start makes a fresh database
 * with one investment in state 0 and two result nakłady, M and S, then opens it in FMain.
 * Pomoc.Odpowiadaj runs an action that shows dialogs and passes each dialog to a callback. Its
 * return value, a list of strings, is compared against the message resources. Amounts are typed
 * and read in the program's number format, with a comma for decimals and a space between
 * thousands.
 */
using System;
using System.Windows.Forms;
using ExtendedListViews;
using Wykonawca;
using Xunit;

namespace Wykonawca.Tests
{
    // Faktury (FFaktury, FDodajFakture, FEdycjaFakturyPos) w działającym programie.
    public class FakturyTests
    {
        /// <summary>
        /// The ExecuteScalar result is cast to int, so this helper is only for COUNT(*) queries.
        /// </summary>
        static int Ile(string sql)
        {
            return (int)DataBase.ExecuteScalar(sql);
        }

        static FMain Start(out CInwestycja inw)
        {
            string path = Pomoc.NowaBaza(true);
            inw = CInwestycja.CreateInwestycja("Dom", "", "2026-01-01", "2026-06-30", 0);
            // The M and S nakłady give the invoice something to point at in the materials and the
            // equipment view.
            CNakladWyn.CreateNakladWyn(inw.ID, "M", "Cement", "t", 3, 300, false);
            CNakladWyn.CreateNakladWyn(inw.ID, "S", "Koparka", "m-g", 2, 50, false);
            FMain f = OknoGlowneTests.Start(Pomoc.Plik(".xml"));
            Assert.True(f.OtworzBaze(path));
            return f;
        }

        // pozycja faktury w oknie FEdycjaFakturyPos
        static void Pozycja(Form d, string lp, string ilosc, string wartosc)
        {
            Pomoc.Pole<TextBox>(d, "tbLp").Text = lp;
            Pomoc.Pole<TextBox>(d, "tbIlosc").Text = ilosc;
            Pomoc.Pole<TextBox>(d, "tbWartosc").Text = wartosc;
            // btnZapisz saves the position and closes its dialog.
            Pomoc.Klik(d, "btnZapisz");
        }

        [Fact]
        public void Faktury_NowaZPozycjamiIInnymiEdycjaPozycjiIUsuniecie()
        {
            CInwestycja inw;
            FMain f = Start(out inw);
            FFaktury fF = f.fFaktury;

            Pomoc.Odpowiadaj(() => fF.NowaFaktura(), d =>
            {
                // Other dialogs may show up during the action; they are ignored here.
                if (!(d is FDodajFakture)) return;
                Pomoc.Pole<TextBox>(d, "tbNumer").Text = "F/2026/1";
                Pomoc.Pole<DateTimePicker>(d, "dtpData").Value = new DateTime(2026, 3, 15);
                // The first position goes in under the default materials view; "1 250,50" checks
                // that the space thousands separator is accepted.
                Pomoc.Odpowiadaj(() => Pomoc.Klik(d, "btnDod"), p => Pozycja(p, "1", "2,5", "1 250,50"));
                Pomoc.Pole<ToolBarButton>(d, "tbbSprzet").Pushed = true;
                // Setting Pushed alone raises no event, so the toolbar handler is called by hand
                // to switch to the equipment view.
                Pomoc.Wywolaj(d, "toolBar_ButtonClick", null, new ToolBarButtonClickEventArgs(Pomoc.Pole<ToolBarButton>(d, "tbbSprzet")));
                Pomoc.Odpowiadaj(() => Pomoc.Klik(d, "btnDod"), p => Pozycja(p, "2", "1", "40"));
                Assert.Equal("1 250,50", Pomoc.Pole<Label>(d, "labSumMaterVal").Text);
                // The overall total adds materials and equipment: 1250.50 + 40 = 1290.50.
                Assert.Equal("1 290,50", Pomoc.Pole<Label>(d, "labSumRazemVal").Text);

                // edycja istniejącej pozycji sprzętu
                ListView lvPoz = Pomoc.Pole<ListView>(d, "lvNaklady");
                // In the equipment view, the first row is the equipment position just added.
                lvPoz.Items[0].Selected = true;
                Pomoc.Odpowiadaj(() => Pomoc.Klik(d, "btnEdytuj"), p => Pozycja(p, "2", "1,5", "60,25"));
                Assert.Equal("60,25", lvPoz.Items[0].SubItems[4].Text);
                // Enter przy pustym polu ilości: zero w formacie programu
                lvPoz.Items[0].Selected = true;
                Pomoc.Odpowiadaj(() => Pomoc.Klik(d, "btnEdytuj"), p => Pozycja(p, "2", "", "60,25"));
                // An empty quantity is saved as zero and shown with four decimals.
                Assert.Equal("0,0000", lvPoz.Items[0].SubItems[2].Text);

                // Other costs of 10 for materials and 5 for equipment are typed in;
                // RefreshPodsumowanieList recalculates the totals before the save.
                Pomoc.Pole<TextBox>(d, "tbMaterialy").Text = "10,00";
                Pomoc.Pole<TextBox>(d, "tbSprzet").Text = "5,00";
                Pomoc.Wywolaj(d, "RefreshPodsumowanieList");
                Pomoc.Klik(d, "btnZapisz");
            });

            Assert.Equal(1, Ile("SELECT COUNT(*) FROM FakturyNag WHERE Numer='F/2026/1'"));
            // The stored total is 1250.50 + 60.25 for positions plus 10 + 5 for other costs =
            // 1325.75.
            Assert.Equal(1325.75, DataBase.ExecuteScalarDouble("SELECT SUM(Wartosc) FROM FakturyPoz") + DataBase.ExecuteScalarDouble("SELECT SUM(Wartosc) FROM FakturyPozInne"), 6);
            inw.Select();
            // Saving an invoice for an investment in state 0 must move it to state 1.
            Assert.Equal(1, inw.Stan);

            // lista faktur i drzewo pozycji
            ListView lvF = Pomoc.Pole<ListView>(fF, "lvFaktury");
            Assert.Single(lvF.Items);
            lvF.Items[0].Selected = true;
            // Setting Selected does not run the handler here, so it is called by hand to fill the
            // positions tree.
            Pomoc.Wywolaj(fF, "lvFaktury_SelectedIndexChanged", lvF, EventArgs.Empty);
            TreeListView tlv = Pomoc.Pole<TreeListView>(fF, "tlvPozycje");
            Assert.Single(tlv.Nodes);
            Assert.Equal(4, tlv.Nodes[0].Nodes.Count);
            Assert.Equal("1 325,75", Pomoc.Pole<Label>(fF, "labKosztyRazemVal").Text);
            // The other-costs label shows only 10 + 5.
            Assert.Equal("15,00", Pomoc.Pole<Label>(fF, "labKosztyInneVal").Text);

            // usunięcie
            lvF.Items[0].Selected = true;
            // Pomoc.OK answers the delete confirmation.
            Pomoc.Odpowiadaj(() => fF.UsunFakture(), Pomoc.OK);
            Assert.Empty(lvF.Items);
            Assert.Equal(0, Ile("SELECT COUNT(*) FROM FakturyPoz"));
            Assert.Equal(0, Ile("SELECT COUNT(*) FROM FakturyPozInne"));
            f.Close();
        }

        [Fact]
        public void Faktury_AnulowanieFiltrDatLimitIZakonczonaInwestycja()
        {
            CInwestycja inw;
            FMain f = Start(out inw);
            FFaktury fF = f.fFaktury;

            // Anuluj na nowej fakturze ją usuwa
            Pomoc.Odpowiadaj(() => fF.NowaFaktura(), d => { if (d is FDodajFakture) Pomoc.Klik(d, "btnAnuluj"); });
            Assert.Equal(0, Ile("SELECT COUNT(*) FROM FakturyNag"));
            // Esc też
            Pomoc.Odpowiadaj(() => fF.NowaFaktura(), d => { if (d is FDodajFakture) Pomoc.Wywolaj(d, "form_KeyPress", d, new KeyPressEventArgs((char)27)); });
            Assert.Equal(0, Ile("SELECT COUNT(*) FROM FakturyNag"));

            // filtr dat: granice włącznie
            int nw = (int)DataBase.ExecuteScalar("SELECT ID FROM NakladyWyn WHERE Typ='M'");
            // Invoices A to E fall just before, on, inside, on and just after the March limits.
            // The filter from 1 to 31 March must keep B, C and D, so both limits are inclusive.
            CFakturaNag.CreateFakturaNag("2026-02-28", "A");
            CFakturaNag fb = CFakturaNag.CreateFakturaNag("2026-03-01", "B");
            CFakturaNag.CreateFakturaNag("2026-03-15", "C");
            CFakturaNag fd = CFakturaNag.CreateFakturaNag("2026-03-31", "D");
            CFakturaNag fe = CFakturaNag.CreateFakturaNag("2026-04-01", "E");
            fF.RefreshFakturyForm();
            DateTimePicker od = Pomoc.Pole<DateTimePicker>(fF, "dtpDataOd");
            DateTimePicker dO = Pomoc.Pole<DateTimePicker>(fF, "dtpDataDo");
            od.Checked = true;
            od.Value = new DateTime(2026, 3, 1);
            dO.Checked = true;
            dO.Value = new DateTime(2026, 3, 31);
            Pomoc.Klik(fF, "btnFiltr");
            ListView lvF = Pomoc.Pole<ListView>(fF, "lvFaktury");
            var numery = new System.Collections.Generic.List<string>();
            foreach (ListViewItem item in lvF.Items) numery.Add(item.SubItems[1].Text);
            // The list's order is not part of the check, so the numbers are sorted first.
            numery.Sort();
            Assert.Equal(new[] { "B", "C", "D" }, numery);

            // limit pozycji jednej inwestycji na fakturze
            for (int i = 1; i <= 10; i++)
                CFakturaPoz.CreateFakturaPoz(fd.ID, i.ToString(), nw, 1, 1);
            var komunikaty = new System.Collections.Generic.List<string>();
            // The dialog opens on the existing invoice D for the active investment.
            FDodajFakture dodaj = new FDodajFakture(false, inw.ID, fd.ID);
            Pomoc.Odpowiadaj(() => dodaj.ShowDialog(), x =>
            {
                // Add must be refused with the shareware message, and the count stays at 10.
                komunikaty.AddRange(Pomoc.Odpowiadaj(() => Pomoc.Klik(x, "btnDod"), Pomoc.OK));
                Pomoc.Klik(x, "btnZapisz");
            });
            Assert.Equal(new[] { Utils.GetFormResource("SHAREWARE_FAKTURY_LIMIT") }, komunikaty);
            Assert.Equal(10, Ile("SELECT COUNT(*) FROM FakturyPoz WHERE IDFaktury=" + fd.ID));

            // zakończona inwestycja: faktury z jej pozycjami nie można usunąć
            DataBase.ExecuteNonQuery("UPDATE Inwestycje SET Stan=2");
            foreach (ListViewItem item in lvF.Items) if (item.SubItems[1].Text == "D") item.Selected = true;
            // The active invoice and its positions are set up in the same way the window does when
            // a row is selected, before the delete.
            FMain.IDAktywnaFaktura = fd.ID;
            fF.RefreshFakturyPozList();
            komunikaty = Pomoc.Odpowiadaj(() => fF.UsunFakture(), Pomoc.OK);
            // D has positions of an investment in state 2, so the delete is refused and the header
            // stays.
            Assert.Equal(new[] { Utils.GetFormResource("WARNING_FAKTURY_INWEST_ZAKONCZONA") }, komunikaty);
            Assert.Equal(1, Ile("SELECT COUNT(*) FROM FakturyNag WHERE ID=" + fd.ID));

            // filtr dat i jedna inwestycja, gdy faktura spoza filtra ma pozycje i koszty inne
            CFakturaPoz.CreateFakturaPoz(fb.ID, "1", nw, 1, 1);
            CFakturaPoz.CreateFakturaPoz(fe.ID, "1", nw, 1, 1);
            // E gets positions and other costs but lies outside the date range, so the filter must
            // still leave it out.
            CFakturaPozInne.CreateFakturaPozInne(fe.ID, inw.ID, "S", 5);
            // The second combo entry stands for the one investment, which adds an investment
            // condition to the date filter.
            Pomoc.Pole<ComboBox>(fF, "cbInwestycje").SelectedIndex = 1;
            Pomoc.Klik(fF, "btnFiltr");
            numery.Clear();
            foreach (ListViewItem item in lvF.Items) numery.Add(item.SubItems[1].Text);
            numery.Sort();
            // Within the dates, only B and D have positions of this investment; A is outside the
            // dates, and C has none.
            Assert.Equal(new[] { "B", "D" }, numery);
            f.Close();
        }
    }
}
