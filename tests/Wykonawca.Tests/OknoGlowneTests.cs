/*
 * Exercises the main window FMain with its child windows through xUnit tests. Start resets FMain's
 * static state (close flag, loaded-database flag, settings DataSet, settings file path), sets
 * precision and shows a new window. StartZBaza first builds a temporary database with two
 * investments and then opens it in that window. The tests check that the child windows are visible
 * after opening and that closing a child only hides it. They also check that the state filter
 * stays in sync between menu and toolbar, and that column widths and a window width survive a
 * close and restart through the settings XML file.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Wykonawca;
using Xunit;

namespace Wykonawca.Tests
{
    // Okno główne i okna potomne tak, jak łączy je FMain.
    public class OknoGlowneTests
    {
        public static FMain Start(string strUstawienia)
        {
            // These statics outlive a single test in the same process, so each new FMain starts
            // from cleared flags and an empty settings DataSet.
            FMain.bCloseFlag = false;
            FMain.bDbLoaded = false;
            FMain.dsSettings = new DataSet("Ustawienia");
            FMain.strSettingsFile = strUstawienia;
            DataBase.InitPrecyzja();
            FMain f = new FMain();
            f.Show();
            // Processes queued window messages so the child windows exist and are shown before the
            // test inspects them.
            Application.DoEvents();
            return f;
        }

        public static FMain StartZBaza(out string path)
        {
            path = Pomoc.NowaBaza(true);
            // The investments are created in the database NowaBaza just made current, before FMain
            // starts; the filter test relies on only "Budynek B" remaining once miInwestZakon is
            // unchecked.
            CInwestycja.CreateInwestycja("Budynek B", "", "2026-01-01", "2026-06-30", 1);
            CInwestycja.CreateInwestycja("Altana A", "", "2026-01-01", "2026-06-30", 2);
            // The settings path comes from a fresh GUID, so no settings file exists yet.
            FMain f = Start(Pomoc.Plik(".xml"));
            Assert.True(f.OtworzBaze(path));
            Application.DoEvents();
            return f;
        }

        [Fact]
        public void Start_OtwartaBazaPokazujeOknaIUstawiaAktywnaInwestycje()
        {
            string path;
            FMain f = StartZBaza(out path);
            Assert.True(f.fInwestycje.Visible);
            Assert.True(f.fKosztorysy.Visible);
            Assert.True(f.fNakladyWyn.Visible);
            Assert.True(f.fFaktury.Visible);
            ListView lv = Pomoc.Pole<ListView>(f.fInwestycje, "lvInwestycje");
            Assert.Equal(2, lv.Items.Count);
            // The first list row must become the active investment, matching both
            // FMain.IDAktywnaInwestycja and the name in FMain.inwestycjaAktywna.
            Assert.Equal(((FInwestycje.LVIInwestycje)lv.Items[0]).ID, FMain.IDAktywnaInwestycja);
            Assert.Equal(((FInwestycje.LVIInwestycje)lv.Items[0]).Nazwa, FMain.inwestycjaAktywna.Nazwa);

            // zamknięcie okna potomnego je chowa, menu Okno pokazuje je znowu
            f.fKosztorysy.Close();
            Application.DoEvents();
            // The child form must survive Close undisposed, since miOkno_Click then shows the same
            // instance again.
            Assert.False(f.fKosztorysy.IsDisposed);
            Assert.False(f.fKosztorysy.Visible);
            // The handler is private, so it is invoked by reflection with the menu item as sender.
            Pomoc.Wywolaj(f, "miOkno_Click", Pomoc.Pole<MenuItem>(f, "miOknoKosztorysy"), EventArgs.Empty);
            Assert.True(f.fKosztorysy.Visible);

            // brak pliku: komunikat, poprzednia baza zostaje
            string brak = Pomoc.Plik(".mdb");
            bool bWynik = true;
            // OtworzBaze shows a modal message for the missing file; Odpowiadaj clicks OK on it
            // and returns its text, otherwise the call would block.
            var komunikaty = Pomoc.Odpowiadaj(() => bWynik = f.OtworzBaze(brak), Pomoc.OK);
            Assert.False(bWynik);
            Assert.Equal(new[] { Utils.GetFormResource("ERR_BRAK_PLIKU_BAZY") }, komunikaty);
            // The failed open must leave the earlier database current.
            Assert.Equal(path, DataBase.GetActualDB());
            f.Close();
        }

        [Fact]
        public void FiltrStanuInwestycji_MenuIPasekNarzedziWZgodzie()
        {
            string path;
            FMain f = StartZBaza(out path);
            ListView lv = Pomoc.Pole<ListView>(f.fInwestycje, "lvInwestycje");

            // menu -> pasek narzędzi i lista
            Pomoc.Wywolaj(f, "miInwestFiltr_Click", f.miInwestZakon, EventArgs.Empty);
            Assert.False(f.miInwestZakon.Checked);
            Assert.False(f.fInwestycje.tbbtnZak.Pushed);
            Assert.Single(lv.Items);
            Assert.Equal("Budynek B", lv.Items[0].Text);

            // pasek narzędzi -> menu i lista
            f.fInwestycje.tbbtnReal.Pushed = false;
            Pomoc.Wywolaj(f.fInwestycje, "toolBar_ButtonClick", null, new ToolBarButtonClickEventArgs(f.fInwestycje.tbbtnReal));
            Assert.False(f.miInwestReal.Checked);
            Assert.True(f.miInwestPrzygo.Checked);
            // With miInwestZakon and miInwestReal both off the list is empty, while miInwestPrzygo
            // stays checked.
            Assert.Empty(lv.Items);
            f.Close();
        }

        [Fact]
        public void Ustawienia_ZapisanePrzyZamknieciuIOdczytanePrzyStarcie()
        {
            string ustawienia = Pomoc.Plik(".xml");
            FMain f = Start(ustawienia);
            Pomoc.Pole<ColumnHeader>(f.fInwestycje, "chInwOpis").Width = 123;
            Pomoc.Pole<ColumnHeader>(f.fKosztorysy, "chKosztProgram").Width = 77;
            f.fNakladyWyn.Width = 456;
            f.Close();
            Assert.True(File.Exists(ustawienia));

            FMain f2 = Start(ustawienia);
            Assert.Equal(123, Pomoc.Pole<ColumnHeader>(f2.fInwestycje, "chInwOpis").Width);
            Assert.Equal(77, Pomoc.Pole<ColumnHeader>(f2.fKosztorysy, "chKosztProgram").Width);
            // The child width is read back from the FNakladyWyn table of the settings DataSet, not
            // from the form.
            Assert.Equal(456, Convert.ToInt32(FMain.dsSettings.Tables["FNakladyWyn"].Rows[0]["Width"]));
            f2.Close();
        }
    }
}
