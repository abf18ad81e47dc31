// Stands in for the game server's limit on crystal purchases: the store's price of each pack is
// made up (100 yen a crystal), the yen the player paid are counted by month, and shop/check_age
// refuses (2204) a purchase that would take the month past the limit of the age band the game
// sends (AgeVerification's bands: 1 up to 5,000 yen a month, 2 up to 30,000 yen, 3 no limit).
using System;
using System.Collections.Specialized;

namespace ServerStandIn
{
	public sealed partial class Api
	{
		const long YenPerGem = 100;
		/// <summary>The monthly limit in yen by age band (1 and 2; the others have none).</summary>
		static readonly long[] MonthlyYen = { 0, 5000, 30000 };

		/// <summary>The gems of a product id (its last three digits in ProductGems' order), 0 for none.</summary>
		static long ProductGemsOf(string product)
		{
			int n;
			if (product == null || product.Length < 3 || !int.TryParse(product.Substring(product.Length - 3), out n) || n < 1 || n > ProductGems.Length) return 0;
			return ProductGems[n - 1];
		}

		/// <summary>The yen paid this month (0 when the last purchase was in another month).</summary>
		long PaidThisMonth()
		{
			string month = DateTime.Now.ToString("yyyy-MM");
			if (!month.Equals(Player.Misc.ContainsKey("paid_month") ? Player.Misc["paid_month"] : null)) return 0;
			return L(Player.Misc["paid_yen"]);
		}

		void Paid(long gems)
		{
			Player.Misc["paid_yen"] = PaidThisMonth() + gems * YenPerGem;
			Player.Misc["paid_month"] = DateTime.Now.ToString("yyyy-MM");
		}

		Answer CheckAge(NameValueCollection form)
		{
			long gems = ProductGemsOf(form["product_id"]);
			if (gems == 0) return new Answer("2201");
			long age = F(form, "age");
			if (age >= 1 && age < MonthlyYen.Length && PaidThisMonth() + gems * YenPerGem > MonthlyYen[age]) return new Answer("2204");
			return new Answer();
		}
	}
}
