/*
 * Exposes the application version as a compile-time string constant.
 */
using System;

namespace Agilent.BasebandStudio.N5103
{
	internal class AppVersion
	{
		public const string Version = "1.3.6.0";

		public AppVersion()
		{
		}
	}
}
