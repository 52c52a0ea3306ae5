// Stand-in for the game server's purchase records: the crystal packs its product lists name (data/purchase.json) and the monthly purchase limit the registered birth date sets.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	/// <summary>An age band: users younger than age_under may pay max_currency a month (0 no limit).</summary>
	public class AgeLimit
	{
		public int age_under;
		public int max_currency;
	}

	public class PurchaseFile
	{
		/// <summary>PurchaseProductInfo of each pack, as the product lists send them.</summary>
		public List<JsonObject> products = new List<JsonObject>();
		public List<AgeLimit> age_limits = new List<AgeLimit>();
		/// <summary>The crystals a user may hold: a purchase is refused at or above it (limit_currency).</summary>
		public int limit_currency;
	}

	public partial class GameState
	{
		PurchaseFile m_purchase;

		public PurchaseFile Purchase { get { return m_purchase ?? (m_purchase = Load<PurchaseFile>(DataDir, "purchase.json")); } }

		/// <summary>MonthryPurchaseInfo: max_currency -1 until a birth date is registered, then the limit of the user's age band;
		/// now_currency what the month's purchases paid (none is ever paid here).</summary>
		public JsonObject MonthlyPurchaseJson()
		{
			var l = User.login;
			int max = -1;
			if (l.birth_year != 0)
			{
				var today = DateTime.UtcNow;
				int age = today.Year - l.birth_year - (today.Month < l.birth_month ? 1 : 0);
				var band = Purchase.age_limits.OrderBy(b => b.age_under).FirstOrDefault(b => age < b.age_under);
				max = band != null ? band.max_currency : 0;
			}
			return new JsonObject { ["now_currency"] = 0, ["max_currency"] = max };
		}
	}
}
