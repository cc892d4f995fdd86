/*
 * Formats a decimal as money using the first specific culture whose region uses the given ISO
 * currency code, matched case-insensitively.
 */
using System;
using System.Linq;
using System.Globalization;

namespace Lanretor.Formats {
	public static class DecimalExtensions {

		public static string FormatCurrency( this decimal amount, string currencyCode ) {

			var culture = (from c in CultureInfo.GetCultures( CultureTypes.SpecificCultures )
										 let r = new RegionInfo( c.Name )
										 where r != null && r.ISOCurrencySymbol.ToUpper() == currencyCode.ToUpper()
										 select c).FirstOrDefault();

			// With no matching culture, the amount is written as plain "0.00" without any currency
			// symbol.
			if (culture == null)
				return amount.ToString("0.00");

	    return string.Format(culture, "{0:C}", amount);
		}
	}
}
