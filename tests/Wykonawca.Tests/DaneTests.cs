/*
 * These tests exercise the data layer directly through the static DataBase class and the C* record
 * classes, without opening any window. Most tests start from a fresh database made by
 * Pomoc.NowaBaza, or by CreateAccessDB and CreateTableSchema. They then check results with raw SQL
 * counts through Ile. DataBase holds static state shared by every test: the open database, the
 * precisions and bNetto. A test that changes any of it, such as bNetto, sets it back before it
 * ends. PlikAth writes a sample .ath estimate, which the window tests also load.
 */
using System;
using System.IO;
using System.Text;
using Wykonawca;
using Xunit;

namespace Wykonawca.Tests
{
    // Warstwa danych tak, jak ją wołają okna programu.
    public class DaneTests
    {
        /// <summary>
        /// The ExecuteScalar result is cast straight to int, so this helper is only for COUNT(*)
        /// queries; any other scalar type would throw InvalidCastException.
        /// </summary>
        static int Ile(string sql)
        {
            return (int)DataBase.ExecuteScalar(sql);
        }

        [Fact]
        public void NowaBaza_JakFNowaBaza_OdczytujePrecyzjeINetto()
        {
            // Precision is reset first because it is static and may still hold values from another
            // test.
            DataBase.InitPrecyzja();
            string path = Pomoc.Plik(".mdb");
            Assert.True(DataBase.CreateAccessDB(path));
            // A second create on the same path must return false, so an existing file is not
            // overwritten.
            Assert.False(DataBase.CreateAccessDB(path));
            DataBase.SetActualDB(path, false);
            // The database is created with 3 and 1 as precisions and false as the netto flag;
            // these are the values the asserts below expect to read back.
            DataBase.CreateTableSchema(3, 1, false);
            // The in-memory values are set to differ from the file (6 and true). This proves that
            // reopening with true rereads them from the database and does not keep what was in
            // memory.
            DataBase.PrecyzjaIlosc = 6;
            DataBase.bNetto = true;

            Assert.True(DataBase.SetActualDB(path, true), DataBase.strLastError);
            Assert.Equal(3, DataBase.PrecyzjaIlosc);
            Assert.Equal(1, DataBase.PrecyzjaWartosc);
            Assert.False(DataBase.bNetto);
            Assert.Equal(path, DataBase.GetActualDB());

            // After the precision parameter is changed to 5 in the database, reopening must pick
            // it up, so precision is read on every open.
            new CParametr(CParametr.IloscID, 5).Update();
            Assert.True(DataBase.SetActualDB(path, true), DataBase.strLastError);
            Assert.Equal(5, DataBase.PrecyzjaIlosc);
        }

        [Fact]
        public void CheckDB_OdmawiaZKomunikatem()
        {
            // The path from Pomoc.Plik has no file behind it yet, so the missing-file message is
            // expected.
            Assert.False(DataBase.CheckDB(Pomoc.Plik(".mdb")));
            Assert.Equal(Utils.GetFormResource("ERR_BRAK_PLIKU_BAZY"), DataBase.strLastError);

            string tylkoOdczyt = Pomoc.NowaBaza(true);
            File.SetAttributes(tylkoOdczyt, FileAttributes.ReadOnly);
            Assert.False(DataBase.CheckDB(tylkoOdczyt));
            Assert.Equal(Utils.GetFormResource("ERR_PLIK_BAZY_READONLY"), DataBase.strLastError);

            string obcy = Pomoc.Plik(".mdb");
            // A file that has the right extension but holds plain text must fail when it is
            // opened, not when its schema is checked.
            File.WriteAllText(obcy, "to nie jest baza danych, tylko zwykły tekst w pliku o nazwie bazy");
            Assert.False(DataBase.CheckDB(obcy));
            Assert.Equal(Utils.GetFormResource("ERR_OTWARCIE_BAZY"), DataBase.strLastError);

            string innySchemat = Pomoc.NowaBaza(true);
            // NowaBaza leaves the new file as the active database, so these statements change that
            // file. Kosztorysy is recreated with a column set that CheckDB must reject as the
            // wrong schema.
            DataBase.ExecuteNonQuery("DROP TABLE Kosztorysy");
            DataBase.ExecuteNonQuery("CREATE TABLE Kosztorysy (ID INT IDENTITY(1,1) PRIMARY KEY CLUSTERED,IDInw INT NOT NULL,Nazwa VARCHAR (100) NOT NULL,Program VARCHAR (100),Data DATETIME,Wartosc VARCHAR (20))");
            Assert.False(DataBase.CheckDB(innySchemat));
            Assert.Equal(Utils.GetFormResource("ERR_BAZA_ZLY_SCHEMAT"), DataBase.strLastError);

            string zaDuzo = Pomoc.NowaBaza(true);
            // CreateInwestycja applies no limit, so four investments get in; CheckDB must then
            // refuse the whole database with the shareware message.
            for (int i = 0; i < 4; i++)
                CInwestycja.CreateInwestycja("Inwestycja " + i, "", "2026-01-01", "2026-12-31", 0);
            Assert.False(DataBase.CheckDB(zaDuzo));
            Assert.Equal(Utils.GetFormResource("SHAREWARE_BAZA_LIMIT"), DataBase.strLastError);
        }

        [Fact]
        public void Inwestycja_UsuwanaZeWszystkimCoZniaWiazane()
        {
            Pomoc.NowaBaza(true);
            CInwestycja a = CInwestycja.CreateInwestycja("Dom", "opis", "2026-01-01", "2026-06-30", 1);
            CInwestycja b = CInwestycja.CreateInwestycja("Garaż", "", "2026-01-01", "2026-06-30", 1);
            // Investment b gets the same set of rows as a, so the asserts can show that deleting a
            // leaves b's rows in place.
            foreach (CInwestycja inw in new CInwestycja[] { a, b })
            {
                CKosztorys k = CKosztorys.CreateKosztorys(inw.ID, "k.ath", "Norma", "2026-01-01", 0);
                CNaklad n = CNaklad.CreateNaklad(inw.ID, k.ID, "M", "Cement", "t", 2, 100);
                CNakladWyn nw = CNakladWyn.CreateNakladWyn(inw.ID, "M", "Cement", "t", 2, 100, false);
                CPowiazanie.CreatePowiazanie(n.ID, nw.ID);
                CFakturaNag f = CFakturaNag.CreateFakturaNag("2026-02-01", "F/" + inw.ID);
                CFakturaPoz.CreateFakturaPoz(f.ID, "1", nw.ID, 2, 110);
                CFakturaPozInne.CreateFakturaPozInne(f.ID, inw.ID, "M", 5);
            }

            // Deleting the investment must also remove rows that point to it only through nakład
            // IDs (links and invoice positions), not only through IDInw.
            a.Delete();

            Assert.Equal(0, Ile("SELECT COUNT(*) FROM Inwestycje WHERE ID=" + a.ID));
            Assert.Equal(0, Ile("SELECT COUNT(*) FROM Naklady WHERE IDInw=" + a.ID));
            Assert.Equal(0, Ile("SELECT COUNT(*) FROM NakladyWyn WHERE IDInw=" + a.ID));
            Assert.Equal(0, Ile("SELECT COUNT(*) FROM FakturyPozInne WHERE IDInw=" + a.ID));
            // One link and one invoice position remain, namely b's. So a's rows went, even though
            // those tables have no IDInw column of their own.
            Assert.Equal(1, Ile("SELECT COUNT(*) FROM Powiazania"));
            Assert.Equal(1, Ile("SELECT COUNT(*) FROM FakturyPoz"));
            Assert.Equal(1, Ile("SELECT COUNT(*) FROM NakladyWyn WHERE IDInw=" + b.ID));
        }

        internal static string PlikAth()
        {
            string path = Pomoc.Plik(".ath");
            // Entries 1 and 2 share type, name and unit 't' (the text after the tab in entry 1 is
            // ignored), so they load as one group. Entry 4 has type R, and the test expects it not
            // to be loaded. Each wa value is a netto value and each wb value a brutto value.
            string tekst = "[KOSZTORYS ATHENASOFT]\r\npr=Norma PRO\t4.20\r\n" +
                "[RMS ZEST 1]\r\nty=M\r\nna=Cement portlandzki\r\njm=t\tT\r\nil=1.5\r\n" +
                "[RMS ZEST 2]\r\nty=M\r\nna=Cement portlandzki\r\njm=t\r\nil=2.25\r\n" +
                "[RMS ZEST 3]\r\nty=S\r\nna=Koparka\r\njm=m-g\r\nil=3\r\n" +
                "[RMS ZEST 4]\r\nty=R\r\nna=Robotnik\r\njm=r-g\r\nil=10\r\n" +
                "[RMS 1]\r\nwa=100.50\r\nwb=120.60\r\n" +
                "[RMS 2]\r\nwa=200\r\nwb=240\r\n" +
                "[RMS 3]\r\nwa=50\r\nwb=60.25\r\n" +
                "[RMS 4]\r\nwa=999\r\nwb=999\r\n";
            // The file is written in code page 1250.
            File.WriteAllText(path, tekst, Encoding.GetEncoding(1250));
            return path;
        }

        [Fact]
        public void Kosztorys_WczytanyZAthIUsunietyZNakladamiIPowiazaniami()
        {
            Pomoc.NowaBaza(true);
            CInwestycja inw = CInwestycja.CreateInwestycja("Dom", "", "2026-01-01", "2026-06-30", 0);
            string ath = PlikAth();

            CKosztorys k = new CKosztorys();
            k.IDInw = inw.ID;
            k.WczytajKosztorys(ath);
            // The tab in the pr= line becomes a space in the program name.
            Assert.Equal("Norma PRO 4.20", k.Program);
            // Two groups are expected: the merged cement group and the equipment entry. The R
            // entry is left out.
            Assert.Equal(2, k.m_Naklady.Count);
            CNaklad cement = k.GetMatchinGroup("M", "Cement portlandzki", "t");
            // The quantities of the two merged entries add up: 1.5 + 2.25 = 3.75.
            Assert.Equal(3.75, cement.Ilosc, 6);
            // With netto on, the wa values add up: 100.50 + 200 = 300.5.
            Assert.Equal(300.5, cement.Wartosc, 6);
            Assert.Equal(50, k.GetMatchinGroup("S", "Koparka", "m-g").Wartosc, 6);

            k.SaveToDb();
            // The stored estimate value is 300.5 + 50 = 350.5; the R entry's 999 is not counted.
            Assert.Equal(350.5, DataBase.ExecuteScalarDouble("SELECT Wartosc FROM Kosztorysy WHERE ID=" + k.ID), 6);
            Assert.Equal(2, Ile("SELECT COUNT(*) FROM Naklady WHERE IDKoszt=" + k.ID + " AND IDInw=" + inw.ID));
            CNakladWyn nw = CNakladWyn.CreateNakladWyn(inw.ID, "M", "Cement", "t", 3.75, 300.5, false);
            // A link created with no result nakład is then completed with Update and removed with
            // Delete. This runs through the whole life of one link.
            CPowiazanie pw = CPowiazanie.CreatePowiazanie(cement.ID, 0);
            pw.Update(cement.ID, nw.ID);
            pw.Delete();
            Assert.Equal(0, Ile("SELECT COUNT(*) FROM Powiazania"));
            // The link is created again so that the estimate delete below must remove it along
            // with the nakłady.
            CPowiazanie.CreatePowiazanie(cement.ID, nw.ID);

            CKosztorys.Delete(k.ID);
            Assert.Equal(0, Ile("SELECT COUNT(*) FROM Kosztorysy"));
            Assert.Equal(0, Ile("SELECT COUNT(*) FROM Naklady"));
            Assert.Equal(0, Ile("SELECT COUNT(*) FROM Powiazania"));

            // brutto: wartości wb=
            DataBase.bNetto = false;
            CKosztorys kb = new CKosztorys();
            // This estimate is not given an IDInw and is never saved; only the value calculation
            // is checked.
            kb.WczytajKosztorys(ath);
            kb.PrzeliczWartosc();
            // The brutto sum uses the wb values: 120.60 + 240 + 60.25 = 420.85.
            Assert.Equal(420.85, kb.Wartosc, 6);
            // bNetto is static and shared, so it is set back for the tests that follow.
            DataBase.bNetto = true;
        }

        [Fact]
        public void Faktura_UsunietaZPozycjamiIKosztamiInnymi()
        {
            Pomoc.NowaBaza(true);
            CInwestycja inw = CInwestycja.CreateInwestycja("Dom", "", "2026-01-01", "2026-06-30", 1);
            CNakladWyn nw = CNakladWyn.CreateNakladWyn(inw.ID, "M", "Cement", "t", 3, 300, false);
            CFakturaNag f1 = CFakturaNag.CreateFakturaNag("2026-03-01", "F/1");
            CFakturaNag f2 = CFakturaNag.CreateFakturaNag("2026-03-02", "F/2");
            foreach (CFakturaNag f in new CFakturaNag[] { f1, f2 })
            {
                CFakturaPoz.CreateFakturaPoz(f.ID, "1", nw.ID, 1, 100);
                CFakturaPoz.CreateFakturaPoz(f.ID, "2", nw.ID, 1.5, 150);
                CFakturaPozInne.CreateFakturaPozInne(f.ID, inw.ID, "M", 10);
                CFakturaPozInne.CreateFakturaPozInne(f.ID, inw.ID, "S", 20);
            }

            // Only f1 is deleted. f2's two positions and two other costs must stay untouched.
            CFakturaNag.DeleteBy(f1.ID);

            Assert.Equal(0, Ile("SELECT COUNT(*) FROM FakturyNag WHERE ID=" + f1.ID));
            Assert.Equal(0, Ile("SELECT COUNT(*) FROM FakturyPoz WHERE IDFaktury=" + f1.ID));
            Assert.Equal(0, Ile("SELECT COUNT(*) FROM FakturyPozInne WHERE IDFaktury=" + f1.ID));
            Assert.Equal(2, Ile("SELECT COUNT(*) FROM FakturyPoz WHERE IDFaktury=" + f2.ID));
            Assert.Equal(2, Ile("SELECT COUNT(*) FROM FakturyPozInne WHERE IDFaktury=" + f2.ID));
            CFakturaNag odczyt = new CFakturaNag();
            odczyt.ID = f2.ID;
            // Select loads the invoice by the ID set just before it.
            odczyt.Select();
            Assert.Equal("F/2", odczyt.Numer);

            CFakturaPoz poz = new CFakturaPoz(0, f2.ID, "3", nw.ID, 2, 300);
            poz.Cena = 150;
            poz.Insert();
            // Cena is zeroed before Select, so the 150 asserted afterwards must come from the
            // stored row.
            poz.Cena = 0;
            poz.Select();
            Assert.Equal(150, poz.Cena, 6);
        }
    }
}
