using System;
using System.IO;
using System.Resources;
using System.Reflection;
using System.Windows.Forms;

namespace Wykonawca
{
	/// <summary>
	/// Funkcje wspólne programu: komunikaty, katalogi, wspólne zasoby tekstowe.
	/// </summary>
	public class Utils
	{
		private static ResourceManager resMenager = null;

		public static string GetFormResource(string resName)
		{
			if (resMenager == null)
				resMenager = new ResourceManager("Wykonawca.UtilsRes", Assembly.GetExecutingAssembly());
			return resMenager.GetString(resName);
		}

		public static void ShowWarning(string strText)
		{
			MessageBox.Show(strText, "Wykonawca", MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		public static void ShowError(string strText)
		{
			MessageBox.Show(strText, "Wykonawca", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		public static DialogResult ShowQuestion(string strText)
		{
			return MessageBox.Show(strText, "Wykonawca", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
		}

		/// <summary>
		/// Czy jest otwarta baza danych.
		/// </summary>
		public static bool CheckActiveDB()
		{
			return FMain.bDbLoaded;
		}

		public static string GetDBDir()
		{
			return GetDir("Bazy");
		}

		public static string GetRaportyDir()
		{
			return GetDir("Raporty");
		}

		// katalog obok programu, tworzony gdy go brak
		private static string GetDir(string strNazwa)
		{
			string strDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, strNazwa);
			if (!Directory.Exists(strDir))
				Directory.CreateDirectory(strDir);
			return strDir;
		}

		/// <summary>
		/// Otwiera plik w domyślnym programie (pod Mono na Linuksie przez xdg-open).
		/// </summary>
		public static void OtworzPlik(string strPath)
		{
			if (Environment.OSVersion.Platform == PlatformID.Unix)
				System.Diagnostics.Process.Start("xdg-open", "\"" + strPath + "\"");
			else
				System.Diagnostics.Process.Start(strPath);
		}

		/// <summary>
		/// Udział procentowy części w całości (0 dla całości równej 0).
		/// </summary>
		public static double Percentage(double dCzesc, double dCalosc)
		{
			if (dCalosc == 0)
				return 0;
			return dCzesc * 100 / dCalosc;
		}
	}
}
