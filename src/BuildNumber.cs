/*
 * Builds a Version that keeps the executing assembly's major and minor numbers. The build number
 * comes from the current date and the revision from the seconds since midnight.
 */
using System;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Wykonawca
{
	public class BuildNumber
	{
		static public Version UpdateVersion()
		{
			Version version;
			Assembly assembly = Assembly.GetExecutingAssembly();
			System.DateTime now = System.DateTime.Now;
			// Each year counts as 372 days and each month as 31, so a later date gives a larger
			// build. At 13:05:09 the revision is 9 + 5*60 + 13*3600 = 47109.
			version = new Version(assembly.GetName().Version.Major, assembly.GetName().Version.Minor, now.Year * 372 + (now.Month - 1) * 31 + now.Day +100 * 365, now.Second + now.Minute * 60 + now.Hour * 60 *60);
			return version;
		}
	}
}
