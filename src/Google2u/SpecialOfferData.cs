using System.Collections.Generic;

namespace Google2u {
	/// <summary>
	/// Time-limited offers. Rows sharing an OfferID are the items of one offer, shown on one button (ButtonID);
	/// an offer starts when its Requirement is met and runs for Duration hours.
	/// </summary>
	public sealed class SpecialOfferData {
		public static readonly SpecialOfferData Instance = new SpecialOfferData();
		public List<SpecialOfferDataRow> Rows = new List<SpecialOfferDataRow>();

		private SpecialOfferData()
		{
			Rows.Add( new SpecialOfferDataRow("WELCOME_OFFER", "1", "Gyl", "None", "48", "WSpecialOffer", "Welcome Offer!", "Hello (player_name)!\\nThis bundle is only here for a short time.", "Welcome Bundle", "special_offer_1", "special_offer_1", "1.99", "9.99", "5000 money|50 gem|3 rory's sandwich"));
			Rows.Add( new SpecialOfferDataRow("ENERGY_OFFER_1", "2", "Gyl", "LessEnergy", "24", "WSpecialOffer", "Out of Energy?", "Refill now and keep playing, (player_name)!", "Energy Snack", "special_offer_2", "special_offer_2", "0.99", "2.99", "30 energy"));
			Rows.Add( new SpecialOfferDataRow("ENERGY_OFFER_2", "2", "Gyl", "LessEnergy", "24", "WSpecialOffer", "Out of Energy?", "Refill now and keep playing, (player_name)!", "Energy Feast", "special_offer_3", "special_offer_3", "2.99", "2.99", "100 energy|2 rory's lunchbox"));
		}
	}
}
