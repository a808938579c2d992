/*
 * Helpers shared by the window and report tests: temporary file names, a fresh database made
 * current, reflection access to private fields and handlers, and automatic answers to modal
 * windows that would otherwise block a call. In Odpowiadaj a WinForms timer runs while the action
 * runs. A modal dialog's own message loop still dispatches its ticks, so each newly shown modal
 * form gets the chosen answer (Otworz, OK or Anuluj) and any message box text is recorded. The
 * assembly attribute turns off parallel tests, since they share static state of FMain and
 * DataBase.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Wykonawca;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Wykonawca.Tests
{
    // Pomocnicze: bazy tymczasowe, pola prywatne okien, odpowiadanie na okna modalne.
    static class Pomoc
    {
        public static string Plik(string rozszerzenie)
        {
            // A GUID in "N" format gives a unique name each call; the file itself is not created
            // here.
            return Path.Combine(Path.GetTempPath(), "wyk_" + Guid.NewGuid().ToString("N") + rozszerzenie);
        }

        // nowa baza tak, jak tworzy ją FNowaBaza
        public static string NowaBaza(bool bNetto)
        {
            DataBase.InitPrecyzja();
            string path = Plik(".mdb");
            // Order matters: create the file, make it current with false, create the schema, then
            // set it current again with true, which must succeed or the assertion reports
            // strLastError.
            Assert.True(DataBase.CreateAccessDB(path));
            DataBase.SetActualDB(path, false);
            DataBase.CreateTableSchema(4, 2, bNetto);
            Assert.True(DataBase.SetActualDB(path, true), DataBase.strLastError);
            return path;
        }

        public static T Pole<T>(object o, string nazwa)
        {
            // An unknown field name makes GetField return null and the call fail with
            // NullReferenceException; a wrong T fails the cast.
            return (T)o.GetType().GetField(nazwa, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
        }

        public static object Wywolaj(object o, string metoda, params object[] args)
        {
            try
            {
                return o.GetType().GetMethod(metoda, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(o, args);
            }
            catch (TargetInvocationException ex)
            {
                // Reflection wraps an exception thrown by the handler in
                // TargetInvocationException; rethrowing the inner one through
                // ExceptionDispatchInfo keeps its type and stack trace for the test.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                // Never reached, but C# requires the catch block to end in a throw or return,
                // since Throw is an ordinary method.
                throw;
            }
        }

        public static void Klik(object okno, string przycisk)
        {
            // The handler name is built from the control name, e.g. "btnWybierz" gives
            // btnWybierz_Click, called with a null sender.
            Wywolaj(okno, przycisk + "_Click", null, EventArgs.Empty);
        }

        // tekst okna komunikatu (MessageBox) albo null dla innego okna
        public static string TekstKomunikatu(Form f)
        {
            // Forms without a msgbox_text field yield null, so only message boxes add text.
            FieldInfo fi = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
            return fi == null ? null : (string)fi.GetValue(f);
        }

        // wykonuje działanie; każde okno modalne, które się pojawi, dostaje odpowiedz(okno)
        public static List<string> Odpowiadaj(Action dzialanie, Action<Form> odpowiedz)
        {
            List<string> komunikaty = new List<string>();
            // tylko okna, które pojawią się w trakcie działania
            List<Form> obsluzone = new List<Form>(System.Linq.Enumerable.Cast<Form>(Application.OpenForms));
            Timer timer = new Timer();
            timer.Interval = 30;
            timer.Tick += delegate
            {
                // Iterates a copy because answering closes forms and changes OpenForms.
                foreach (Form f in new List<Form>(System.Linq.Enumerable.Cast<Form>(Application.OpenForms)))
                {
                    // The form is marked handled before answering, so one still open on the next
                    // tick is not answered twice.
                    if (!f.Modal || !f.Visible || obsluzone.Contains(f)) continue;
                    obsluzone.Add(f);
                    string tekst = TekstKomunikatu(f);
                    if (tekst != null) komunikaty.Add(tekst);
                    odpowiedz(f);
                }
            };
            timer.Start();
            try
            {
                // Ticks arrive only while some message loop runs, such as a modal dialog's loop or
                // DoEvents inside the action.
                dzialanie();
            }
            finally
            {
                // Stopping in finally, even when the action throws, keeps a later tick from
                // answering windows of another test.
                timer.Stop();
                timer.Dispose();
            }
            return komunikaty;
        }

        static void Przycisk(Form f, string tekst)
        {
            // Only direct children of the form are searched, by exact caption; every match is
            // clicked, and no match does nothing.
            foreach (Control c in f.Controls)
                if (c is Button && c.Text == tekst) ((Button)c).PerformClick();
        }

        // okno wyboru pliku: przycisk Open z nazwą pliku ustawioną wcześniej w FileName; komunikat: OK
        public static void Otworz(Form f)
        {
            // Trying both captions lets one answer serve a file dialog and a message box.
            Przycisk(f, "Open");
            Przycisk(f, "OK");
        }

        // odpowiedź OK na komunikaty
        public static void OK(Form f)
        {
            Przycisk(f, "OK");
        }

        public static void Anuluj(Form f)
        {
            Przycisk(f, "Cancel");
        }
    }
}
