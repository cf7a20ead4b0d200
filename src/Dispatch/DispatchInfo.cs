/*
 * Parses dispatch state from a JSON object into integer fields by fixed keys, leaving a field zero
 * when its parse fails.
 */
using System;
namespace Dispatch
{
	class DispatchInfo
	{
		public int Slot;
		public int Total;
		public int Rank;
		public int Limit;
		/// <summary>
		/// TrainingMission adds Remaining and Delay and stops once the sum is zero or less.
		/// </summary>
		public int Remaining;
		public DateTime Arrival;
		public int Delay;
		public DispatchInfo(eltadex.Json.JsonObject v)
		{
			// Null input leaves every field at its default, including Arrival.
			if(v==null){return;}
			int.TryParse(v.GetSateValue("I1411ILl111IllII1I11I1I1lIIlIl1llfoesLmxw7tIC"), out Slot);
			int.TryParse(v.GetSateValue("I1411ILl111IllII1I11I1I1lIIlIl1lln8ji7c4Sfna3K"), out Total);
			int.TryParse(v.GetSateValue("I1411ILl111IllII1I11I1I1lIIlIl1llNuOY2bf0D6RY"), out Rank);
			int.TryParse(v.GetSateValue("I1411ILl111IllII1I11I1I1lIIlIl1llnR8EeS7"), out Limit);
			int.TryParse(v.GetSateValue("I1411ILl111IllII1I11I1I1lIIlIl1lln7DfEC"), out Remaining);
			int t;
			int.TryParse(v.GetSateValue("I1411ILl111IllII1I11I1I1lIIlIl1lln394SjUNxMBby"), out t);
			Arrival=Codec.HttpHelper.FromUnixTime(t);
			int.TryParse(v.GetSateValue("I1411ILl111IllII1I11I1I1lIIlIl1llnI2O6qEmUxVC3j"), out Delay);
		}
	}
}
