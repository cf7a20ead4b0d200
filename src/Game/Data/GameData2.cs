/*
 * Holds the six reference XML tables as static documents. The static constructor creates them
 * empty, and LoadDocuments fills them from embedded resources; it must run before any lookup can
 * find a node. Each Find method formats an id or key into an XPath query and returns the first
 * match, or null. GetAttribute turns null nodes and missing attributes into empty strings, so
 * Campaign and Province can read fields without null checks.
 */
using System.Xml;
using System.Collections.Generic;
using talleno;
using talleno.Properties;
using Game.Campaigns;

namespace Game.Data {
  internal class GameData2 {
    public static XmlDocument NamesDocument ;
    public static XmlDocument RanksDocument ;
    public static XmlDocument CampaignsDocument ;
    public static XmlDocument ProvincesDocument ;
    public static XmlDocument RegionsDocument ;
    public static XmlDocument RulesDocument ;
    
    /// <summary>
    /// Because the documents exist from the start, a lookup made before LoadDocuments queries an
    /// empty document and gets null instead of throwing.
    /// </summary>
    static GameData2 () {
      NamesDocument = new XmlDocument ();
      RanksDocument = new XmlDocument ();
      CampaignsDocument = new XmlDocument ();
      ProvincesDocument = new XmlDocument ();
      RegionsDocument = new XmlDocument ();
      RulesDocument = new XmlDocument ();
    }
    public static void LoadDocuments () {
      NamesDocument.LoadXml ( Resources.NamesTable () );
      RanksDocument.LoadXml ( Resources.RanksTable () );
      CampaignsDocument.LoadXml ( Resources.CampaignsTable () );
      ProvincesDocument.LoadXml ( Resources.ProvincesTable () );
      RegionsDocument.LoadXml ( Resources.RegionsTable () );
      RulesDocument.LoadXml ( Resources.RulesTable () );
    }
    public static XmlNode FindRank ( int id ) {
      return RanksDocument.SelectSingleNode ( string.Format ( MemoryHooks.NativeMemoryHook.DecryptResourceString ( 7058 ), id ) );
    }
    public static XmlNode FindCampaign ( int id ) {
      return CampaignsDocument.SelectSingleNode ( string.Format ( MemoryHooks.NativeMemoryHook.DecryptResourceString ( 7124 ), id ) );
    }
    /// <summary>
    /// Selects every campaign node matching the faction and action names and builds a Campaign for
    /// each node whose id attribute parses as an integer. Nodes with a missing or non-numeric id
    /// are skipped, and each built Campaign loads its own details by id.
    /// </summary>
    public static List<Campaign> LoadCampaigns ( talleno.GameData.Factions faction, Actions.ActionKind action ) {
      List<Campaign> campaigns = new List<Campaign> ();
      XmlNodeList nodes = CampaignsDocument.SelectNodes ( string.Format ( MemoryHooks.NativeMemoryHook.DecryptResourceString ( 7190 ), Factions.FactionMapper.FactionName ( faction ), Actions.ActionMapper.ActionName ( action ) ) );
      int id;
      foreach ( XmlNode node in nodes ) {
        if ( int.TryParse ( GetAttribute ( node, MemoryHooks.NativeMemoryHook.DecryptResourceString ( 7306 ) ), out id ) )
          campaigns.Add ( new Campaign ( id ) );
      }
      return campaigns;
    }
    public static XmlNode FindProvince ( int id ) {
      return ProvincesDocument.SelectSingleNode ( string.Format ( MemoryHooks.NativeMemoryHook.DecryptResourceString ( 7314 ), id ) );
    }
    public static XmlNode FindByKey ( string key ) {
      return NamesDocument.SelectSingleNode ( string.Format ( MemoryHooks.NativeMemoryHook.DecryptResourceString ( 7380 ), key ) );
    }
    public static XmlNode FindRegion ( int id ) {
      return RegionsDocument.SelectSingleNode ( string.Format ( MemoryHooks.NativeMemoryHook.DecryptResourceString ( 7450 ), id ) );
    }
    public static XmlNode FindRule ( int id ) {
      return RulesDocument.SelectSingleNode ( string.Format ( MemoryHooks.NativeMemoryHook.DecryptResourceString ( 7516 ), id ) );
    }
    /// <summary>
    /// Checking both the node and the attribute means callers never receive null, only an empty
    /// string or the attribute's value.
    /// </summary>
    public static string GetAttribute ( XmlNode node, string name ) {
      if ( node == null )
        return string.Empty;
      if ( node.Attributes [ name ] == null )
        return string.Empty;
      return node.Attributes [ name ].Value;
    }
  }
}
