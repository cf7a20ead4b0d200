/*
 * Models one campaign entry by combining static details from the campaign XML table with live
 * state read from a JSON object. Both constructors set Id and call LoadDetails, which fills name,
 * faction, description, action, capacity and reward from the matching XML node. The JSON constructor
 * also fills title, level, stage, the timed status and the tag list. CanJoin, IsValid and IsEmpty
 * all treat a missing Status, or one whose Timestamp is DateTime.MaxValue, as unusable.
 */
using System;
using System.Xml;
using System.Collections.Generic;

namespace Game.Campaigns {
  internal class Campaign {
    public int Id ;
    public int Stage ;
    public string Title ;
    public int Level ;
    public int Capacity ;
    public int Reward ;
    private string name ;
    public Bonuses.TimedBonus Status ;
    /// <summary>
    /// Both constructors create Tags, so CanJoin can call Contains and Count without a null check.
    /// </summary>
    public List<string> Tags ;
    private talleno.GameData.Factions faction ;
    private string description ;
    private Actions.ActionKind action ;
    public XmlNode SourceNode ;
    public string GetName () {
      return name;
    }
    private void SetName ( string value ) {
      name = value;
    }
    public talleno.GameData.Factions GetFaction () {
      return faction;
    }
    private void SetFaction ( talleno.GameData.Factions value ) {
      faction = value;
    }
    public string GetDescription () {
      return description;
    }
    private void SetDescription ( string value ) {
      description = value;
    }
    public Actions.ActionKind GetAction () {
      return action;
    }
    private void SetAction ( Actions.ActionKind value ) {
      action = value;
    }
    /// <summary>
    /// Joining is refused in five cases: the entry is empty; the current user's id is already a
    /// tag; five or more tags are present; Status.Id is positive and Status.Value is at most 5; or
    /// Status.Id is zero and both Count and Level are at most 3. For example, Id 0 with Count 4 and
    /// Level 2 passes every check and returns true.
    /// </summary>
    public bool CanJoin () {
      if ( Status == null || Status.Timestamp == DateTime.MaxValue )
        return false;
      if ( Tags.Contains ( GameBot.Session.CurrentUser.UserId ) || Tags.Count >= 5 )
        return false;
      if ( Status.Value <= 5 && Status.Id > 0 )
        return false;
      if ( Status.Id == 0 && Status.Count <= 3 && Status.Level <= 3 )
        return false;
      return true;
    }
    /// <summary>
    /// An entry is invalid when it is empty, when it has a nonzero Status.Id but a Value of zero,
    /// or when Id, Count and Level are all zero.
    /// </summary>
    public bool IsValid () {
      if ( Status == null || Status.Timestamp == DateTime.MaxValue )
        return false;
      if ( Status.Value == 0 && Status.Id != 0 )
        return false;
      if ( Status.Count == 0 && Status.Level == 0 && Status.Id == 0 )
        return false;
      return true;
    }
    /// <summary>
    /// A null Status yields DateTime.MaxValue, the same value the other checks treat as empty.
    /// </summary>
    public DateTime GetExpiry () {
      if ( Status == null )
        return DateTime.MaxValue;
      return Status.Timestamp;
    }
    public Campaign ( int id ) {
      Tags = new List<string> ();
      Id = id;
      LoadDetails ();
    }
    public Campaign ( eltadex.Json.JsonObject source ) {
      Tags = new List<string> ();
      // When the passed object carries a Value, that value is wrapped in a new JsonObject and
      // every field below is read from it instead.
      if ( source.Value != null )
        source = new eltadex.Json.JsonObject ( source.Value );
      string idText = source.GetValue ( MemoryHooks.NativeMemoryHook.DecryptResourceString ( 6558 ) );
      // Without an id key nothing else is read: Id stays 0, LoadDetails is never called, and
      // Status stays null, so the entry counts as empty.
      if ( idText != null ) {
        int.TryParse ( idText, out Id );
        LoadDetails ();
        Title = source.GetSateValue ( MemoryHooks.NativeMemoryHook.DecryptResourceString ( 6568 ) );
        int.TryParse ( source.GetSateValue ( MemoryHooks.NativeMemoryHook.DecryptResourceString ( 6584 ) ), out Level );
        int.TryParse ( source.GetSateValue ( MemoryHooks.NativeMemoryHook.DecryptResourceString ( 6602 ) ), out Stage );
        eltadex.Json.JsonObject statusJson = source.GetJson ( MemoryHooks.NativeMemoryHook.DecryptResourceString ( 6616 ) );
        if ( statusJson != null )
          Status = new Bonuses.TimedBonus ( statusJson );
        eltadex.Json.JsonObject tagsJson = source.GetCollection ( MemoryHooks.NativeMemoryHook.DecryptResourceString ( 6632 ) );
        if ( tagsJson != null ) {
          // The substring given by DecryptResourceString(6652) is removed from each tag's text
          // before the tag is stored.
          foreach ( eltadex.Json.JsonObject tag in tagsJson.GetCollection () )
            Tags.Add ( tag.Value.Replace ( MemoryHooks.NativeMemoryHook.DecryptResourceString ( 6652 ), "" ) );
        }
      }
    }
    public bool IsEmpty () {
      if ( Status == null || Status.Timestamp == DateTime.MaxValue )
        return true;
      return false;
    }
    public override string ToString () {
      return GetName ();
    }
    /// <summary>
    /// GetAttribute returns empty strings for a missing node or attribute, so the text fields end
    /// up empty and Capacity and Reward fall back to 0 when TryParse fails.
    /// </summary>
    private void LoadDetails () {
      SourceNode = Game.Data.GameData2.FindCampaign ( Id );
      SetName ( Game.Data.GameData2.GetAttribute ( SourceNode, MemoryHooks.NativeMemoryHook.DecryptResourceString ( 6658 ) ) );
      string factionText = Game.Data.GameData2.GetAttribute ( SourceNode, MemoryHooks.NativeMemoryHook.DecryptResourceString ( 6670 ) );
      SetFaction ( Factions.FactionMapper.ParseFaction ( factionText ) );
      SetDescription ( Game.Data.GameData2.GetAttribute ( SourceNode, MemoryHooks.NativeMemoryHook.DecryptResourceString ( 6688 ) ) );
      string actionText = Game.Data.GameData2.GetAttribute ( SourceNode, MemoryHooks.NativeMemoryHook.DecryptResourceString ( 6700 ) );
      SetAction ( Actions.ActionMapper.ParseAction ( actionText ) );
      string capacityText = Game.Data.GameData2.GetAttribute ( SourceNode, MemoryHooks.NativeMemoryHook.DecryptResourceString ( 6720 ) );
      int.TryParse ( capacityText, out Capacity );
      string rewardText = Game.Data.GameData2.GetAttribute ( SourceNode, MemoryHooks.NativeMemoryHook.DecryptResourceString ( 6738 ) );
      int.TryParse ( rewardText, out Reward );
    }
  }
}
