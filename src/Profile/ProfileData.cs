/*
 * The profile part of a player's reply: the shown name and the account's user id, both empty when
 * the reply has no profile.
 */
namespace Profile
{
	class ProfileData
	{
		public string Name;
		public string UserId;
		public ProfileData()
		{
			Name="";
			UserId="";
		}
		public ProfileData(eltadex.Json.JsonObject o)
		{
			Name=o.GetSateValue("name");
			UserId=o.GetSateValue("uid");
		}
	}
}
