/*
 * Keeps an ordered list of local variables that acts as a scope for name lookup and enumeration,
 * and persists it. Save writes a keyed dictionary under the context's "scope" key, mapping each
 * name to a reference to its expression. Load reads that dictionary back and rebuilds one variable
 * per entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Quaratia.DocumentModel.Saving;
using Quaratia.DocumentModel.Expressions;
using Quaratia.StringFunctionsParser;

namespace Quaratia.DocumentModel
{
  public class LocalVariableSet : IScope, IEnumerable<LocalVariable>, IEnumerable
  {
    private readonly List<LocalVariable> _LocalVars;

    public LocalVariableSet()
    {
      _LocalVars = new List<LocalVariable>();
    }

    public void AddLocalVariable(LocalVariable var)
    {
      _LocalVars.Add(var);
    }

    public IVariable GetVarByName(string name)
    {
      foreach(LocalVariable localVar in _LocalVars)
      {
        // Lookup is linear and uses exact, case-sensitive string equality, so with duplicate names
        // the first one added wins; a miss returns null.
        if (localVar.Name.Equals(name)) return localVar;
      }
      return null;
    }

    public IEnumerator<LocalVariable> GetEnumerator()
    {
      return _LocalVars.GetEnumerator();
    }
    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    public IEnumerable<string> GetVarNames()
    {
      foreach(LocalVariable var in this)
      {
        yield return var.Name;
      }
    }

    #region Saving and Loading

    public static void Save(LocalVariableSet set, ObjectPersistenceContext context)
    {
      // A null set writes nothing, leaving "scope" unset in the context.
      if (set == null) return;

      KeyedDictionary root = new KeyedDictionary();
      context["scope"] = root;

      foreach(LocalVariable var in set._LocalVars)
      {
        root[var.Name] = new InternalObjectReference(var.Expression);
      }
    }
    public void Save(ObjectPersistenceContext context)
    {
      Save(this, context);
    }
    public static LocalVariableSet Load(ObjectPersistenceContext context)
    {
      LocalVariableSet set = new LocalVariableSet();
      KeyedDictionary root = (KeyedDictionary)context["scope"];

      if (root == null) return null;
      foreach(KeyValuePair<Keyable, Saveable> item in root)
      {
        string name = (string)item.Key;
        Expr expr = (Expr)((InternalObjectReference)item.Value).ReferredObject;

        // Variable Guids are not saved, so each loaded variable gets a fresh Guid from the
        // constructor.
        set.AddLocalVariable(new LocalVariable(name, expr));
      }

      return set;
    }

    #endregion
  }
}
