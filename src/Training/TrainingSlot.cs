/*
 * Reads a training slot from a JSON object: the first key becomes Key, and priority, amount and
 * duration come from the second entry of its value.
 */

namespace Training
{
	class TrainingSlot
	{
		//技能信息
		public readonly string Name;
		public string Key;
		public int Priority;
		public int Amount;
		//来自技能Other属性
		public int Duration;
		public TrainingSlot(eltadex.Json.JsonObject jo)
		{
			Name = "ExpandSkillInfo";
			// With null input only Name is set, and the numbers stay zero.
			if (jo == null) { return; }
			Key = jo.GetKey(0);
			eltadex.Json.JsonObject jotmp = new eltadex.Json.JsonObject(jo.Value);
			if (jotmp.GetCollection().Count > 1)
			{
				jotmp = jotmp.GetCollection()[1];
				int.TryParse(jotmp.GetSateValue("I1411ILl111IllII1I11I1I1IilI1llllly5WUQ6r39Dk0Gl1Wv6"), out Priority);
				int.TryParse(jotmp.GetSateValue("I1411ILl111IllII1I11I1I1lIIl1llllhcKvjN4e6RA0ecwmFsS"), out Amount);
				int.TryParse(jotmp.GetSateValue("I1411ILl111IllII1I11I1I1lIIlIllllwK5mNUbXxOw37K9HkH"), out Duration);
			}
		}
	}
}
