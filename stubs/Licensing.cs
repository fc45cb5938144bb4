// Stand-in for the outside licence provider, which asks a licence server. It always refuses:
// no barcode, setting or key gets a licence from it.
using System;
using System.ComponentModel;

namespace Agilent.BasebandStudio.Licensing
{
	public class N5101ALicenseProvider : LicenseProvider
	{
		public static string Barcode = null;

		public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			if(allowExceptions)
				throw new LicenseException(type, instance, "No licence for " + type + " (ID " + Barcode + ")");
			return null;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class LicensedFeatureAttribute : Attribute
	{
		public LicensedFeatureAttribute(string feature, string version)
		{
		}
	}
}
