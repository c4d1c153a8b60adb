/*
 * Indexes multi-store item infos by name and by numeric id, and keeps the two dictionaries in step
 * on add, delete and load. GetObjectDictionary saves each item's own dictionary in a list under
 * "item-infos", and LoadObjectFromDictionary reads that list back. GetNextPartId picks the
 * smallest positive id not in use.
 */
using System;
using System.Collections.Generic;
using Quaratia.DocumentModel.Saving;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel.Saving.Packaging
{
  public class MultiStoreHeader
  {
    
    public MultiStoreHeader()
    {
    }

    [ComVisible(true)]
    public IEnumerable<String> ItemNames
    {
      [ComVisible(true)]
      get { return _NameToItemInfo.Keys; }
    }

    [ComVisible(true)]
    public void AddItem(MultiStoreItemInfo item)
    {
      _NameToItemInfo[item.Name] = item;
      _IdToItemInfo[item.Id] = item;
    }

    [ComVisible(true)]
    public void DeleteItem(MultiStoreItemInfo item)
    {
      _NameToItemInfo.Remove(item.Name);
      _IdToItemInfo.Remove(item.Id);
    }

    /// <summary>
    /// An unknown name throws KeyNotFoundException before anything is removed.
    /// </summary>
    [ComVisible(true)]
    public void DeleteItem(string itemName)
    {
      MultiStoreItemInfo item = _NameToItemInfo[itemName];
      _NameToItemInfo.Remove(itemName);
      _IdToItemInfo.Remove(item.Id);
    }

    [ComVisible(true)]
    public MultiStoreItemInfo GetItem(string itemName)
    {
      if (_NameToItemInfo.ContainsKey(itemName))
        return _NameToItemInfo[itemName];
      return null;
    }

    [ComVisible(true)]
    public MultiStoreItemInfo this[ string itemName ]
    {
      [ComVisible(true)]
      get
      {
        return GetItem( itemName );
      }
      [ComVisible(true)]
      set
      {
        _NameToItemInfo[itemName] = value;
        _IdToItemInfo[value.Id] = value;
      }
    }
    
    [ComVisible(true)]
    public KeyedDictionary GetObjectDictionary()
    {
      KeyedDictionary result = new KeyedDictionary();
      OrderedList itemInfos = new OrderedList();
      result["item-infos"] = itemInfos;

      // Items are written in the name dictionary's enumeration order.
      foreach (MultiStoreItemInfo item in _NameToItemInfo.Values)
        itemInfos.Add(item.GetObjectDictionary());

      return result;
    }

    [ComVisible(true)]
    public void LoadObjectFromDictionary(KeyedDictionary dict)
    {
      OrderedList itemInfos = (OrderedList)dict["item-infos"];
      foreach (KeyedDictionary itemInfoDict in itemInfos)
      {
        MultiStoreItemInfo item = new MultiStoreItemInfo();
        item.LoadObjectFromDictionary(itemInfoDict);
        _NameToItemInfo[item.Name] = item;
        _IdToItemInfo[item.Id] = item;
      }
    }

    /// <summary>
    /// Counts up from 1 to the first free id. For example, used ids 1, 2 and 4 give 3, and an empty
    /// header gives 1.
    /// </summary>
    [ComVisible(true)]
    public int GetNextPartId()
    {
      int id = 1;
      while (true)
      {
        if (!_IdToItemInfo.ContainsKey(id))
          return id;
        id++;
      }
    }


    private Dictionary<String, MultiStoreItemInfo> _NameToItemInfo = new Dictionary<string, MultiStoreItemInfo>();
    private SortedDictionary<int, MultiStoreItemInfo> _IdToItemInfo = new SortedDictionary<int, MultiStoreItemInfo>();
  }
}
