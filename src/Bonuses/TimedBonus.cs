/*
 * Builds a bonus record from a JSON object, parsing its first key as Id and several named fields
 * as integers and a Unix-seconds timestamp.
 */
using System;

namespace Bonuses
{
	class TimedBonus
	{
		public int Id;
		public int Value;
		public int Level;
		public int Count;
		public DateTime Timestamp;
		public TimedBonus(eltadex.Json.JsonObject o)
		{
			int.TryParse(o.GetKey(0),out Id);
			// Value is read only when Id parsed to a nonzero number.
			if(Id!=0)
			{
				int.TryParse(o.GetValue(0),out Value);
			}
			int.TryParse(o.GetSateValue("I1411ILl111IllII1I11I1I1lIIlIlll8rFcFYLlJLu5QhyoJy"),out Level);
			int.TryParse(o.GetSateValue("I1411ILl111IllII1I11I1I1lIlllllllmZ1Wepg02c0ITQc8tb"),out Count);
			int seconds;
			int.TryParse(o.GetSateValue("I1411ILl111IllII1I11I1I1lIlllIllXrfzcxPLqERx1bhvQr"),out seconds);
			Timestamp=Codec.HttpHelper.FromUnixTime(seconds);
		}
	}
}
