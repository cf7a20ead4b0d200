/*
 * Loads one province's name and sort order from the province XML table by id at construction; an
 * absent node or attribute leaves Name empty and Order 0.
 */
using System.Xml;

namespace Game.Provinces {
  internal class Province {
    public int Id ;
    public string Name ;
    public int Order ;
    public XmlNode Node ;
    public Province ( int id ) {
      Id = id;
      Load ();
    }
    public override string ToString () {
      return Name;
    }
    private void Load () {
      Node = Game.Data.GameData2.FindProvince ( Id );
      Name = Game.Data.GameData2.GetAttribute ( Node, MemoryHooks.NativeMemoryHook.DecryptResourceString ( 2200 ) );
      string orderText = Game.Data.GameData2.GetAttribute ( Node, MemoryHooks.NativeMemoryHook.DecryptResourceString ( 2212 ) );
      int.TryParse ( orderText, out Order );
    }
  }
}
